/*
 * Ends the game when the base's hit points reach zero and names the side opposite its own as the
 * winner. Initialize sets that side and the base's code.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    HPManager hPManager;
    bool isCold;

    int chessCode;

    void Start()
    {
        hPManager = GetComponent<HPManager>();
    }

    void Update()
    {
        if (hPManager.CurrentHP() <= 0)
        {
            GameController.instance.GameEnd(!isCold);
        }
    }

    public int ChessCode()
    {
        return chessCode;
    }

    public void Initialize(bool cold, int codeForChess)
    {
        isCold = cold;
        chessCode = codeForChess;
    }
}

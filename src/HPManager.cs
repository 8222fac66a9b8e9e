/*
 * Holds hit points starting at maxHP from Start. Heal caps the value at maxHP and Hurt floors it
 * at zero; pieces, bases and sliders poll CurrentHP.
 */
using UnityEngine;

public class HPManager : MonoBehaviour
{
    public int maxHP;
    int currentHP;

    void Start()
    {
        currentHP = maxHP;
    }

    public void Heal(int num)
    {
        currentHP += num;
        if (currentHP > maxHP)
        {
            currentHP = maxHP;
        }
    }

    public void Hurt(int num)
    {
        currentHP -= num;
        if (currentHP <= 0)
        {
            currentHP = 0;
        }
    }

    public int CurrentHP()
    {
        return currentHP;
    }
}

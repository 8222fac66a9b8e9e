// The start: loads Main, reads typed commands (one a line) and prints the screen after each.
//   d 0.5    holds a key (w a s d, up down left right) for that many seconds
//   1        presses a key (1, 2 or any other name) for one frame
//   wait 3   runs 3 seconds with no key
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        MainScene.Open();
        MainScene.Run(1);
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                bool wait = words[0] == "wait";
                Input.Hold(words[0], !wait);
                MainScene.Run(Mathf.RoundToInt(seconds / MainScene.FrameTime));
                Input.Hold(words[0], false);
            }
            else
            {
                // The frame the key is down, then the frame it comes up.
                Input.Press(words[0]);
                MainScene.Run(2);
            }
            Console.WriteLine(Screen());
        }
    }

    // The board from the map (top row is y 8): . free, @ hero, B S A the cold (player's) base,
    // saber and archer, b s a the warm side's; then the gold, each HP bar and the end text.
    public static string Screen()
    {
        MapController map = MapController.instance;
        Vector3 hero = UnityEngine.Object.FindObjectOfType<HeroController>().transform.position;
        var board = new StringBuilder();
        var hp = new StringBuilder();
        for (int y = map.row - 1; y >= 0; y--)
        {
            for (int x = 0; x < map.col; x++)
            {
                int code = map.VerboseMap()[x, y];
                char cell = code >= 100 ? "BSAbsa"[code % 100 + (code < 200 ? 0 : 3)] : code == 0 ? '.' : '#';
                GameObject chess = map.ObjectMap()[x, y];
                if (chess != null)
                {
                    var slider = chess.GetComponent<slider_manager>().slider;
                    hp.Append($" {cell}({x},{y}) {slider.value}/{slider.maxValue}");
                }
                bool isHero = x == Mathf.RoundToInt(hero.x) && y == Mathf.RoundToInt(hero.y);
                board.Append(isHero ? '@' : cell);
            }
            board.AppendLine();
        }
        board.AppendLine(ResourceController.instance.coldGoldText.text);
        board.AppendLine("HP:" + hp);
        if (GameController.instance.endPanel.gameObject.activeSelf)
        {
            board.AppendLine(GameController.instance.endText.text);
        }
        return board.ToString();
    }
}

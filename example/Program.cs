/*
 * Runs the game from console input: it starts the main scene, prints a status line, then reads one
 * command per line until input ends. Play calls the game manager, tap runs one engine frame with a
 * touch, wait passes its seconds to MainScene.frames, and restart calls restartGame and then runs
 * one frame. After each recognised command it prints a new status line: every active text, the
 * player position, the last enemy found, and the sight angle.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        MainScene.start();
        show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "play":
                    GameManager.instance.pressedStartBTN();
                    break;
                case "tap":
                    Engine.Frame(true);
                    break;
                // The seconds are parsed with the invariant culture, so "0.5" is read the same in
                // every locale; a missing or unparsable number falls through to the help text.
                case "wait" when words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    MainScene.frames(seconds);
                    break;
                case "restart":
                    GameManager.instance.restartGame();
                    Engine.Frame();
                    break;
                default:
                    Console.WriteLine("commands: play, tap, wait S, restart");
                    // continue skips show, so unknown input prints only the help line.
                    continue;
            }
            show();
        }
    }

    static void show()
    {
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text);
        var enemy = UnityEngine.Object.FindObjectsOfType<Enemy>().LastOrDefault();
        var weapons = GameManager.instance.player.weaponMngr;
        // The angle is the weapon manager's local z rotation in degrees, and it is shown only
        // while the first weapon's sight is active in the hierarchy.
        var sight = weapons.weapons[0].sight.activeInHierarchy ? weapons.transform.localRotation.eulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture) : "hidden";
        Console.WriteLine(string.Join(" | ", texts.Append("player " + at(GameManager.instance.player.transform)).Append("enemy " + (enemy == null ? "none" : at(enemy.transform))).Append("sight " + sight)));
    }

    static string at(Transform t) => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", t.position.x, t.position.y);
}

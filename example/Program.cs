using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scene, runs frames (60 a second, fixed steps 50 a second) and takes the
/// player's input as typed lines, printing what the player then sees.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.LoadScene(Scene.Build);
        Engine.Frame();
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    // Takes one command: press NAME, drag X1 Y1 X2 Y2 [SECONDS] or wait SECONDS.
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        switch (words.FirstOrDefault())
        {
            case "press" when words.Length == 2:
                var button = Engine.objects.Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null && b.gameObject.activeInHierarchy && b.gameObject.name == words[1]);
                if (button == null) return $"no button \"{words[1]}\" is shown\n";
                button.onClick?.Invoke();
                Engine.Frame();
                break;
            case "drag" when (numbers.Length == 4 || numbers.Length == 5) && !numbers.Any(float.IsNaN):
                var from = new Vector3(numbers[0], numbers[1], 0);
                var to = new Vector3(numbers[2], numbers[3], 0);
                int frames = Math.Max(1, (int)Math.Round((numbers.Length == 5 ? numbers[4] : 0.2f) / Engine.FrameTime));
                Input.mousePosition = from;
                Engine.Mouse(true);
                for (int i = 1; i <= frames; i++)
                {
                    Input.mousePosition = Vector3.Lerp(from, to, (float)i / frames);
                    Engine.Frame();
                }
                Engine.Mouse(false);
                Engine.Frame();
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                for (int i = 0; i < Math.Round(numbers[0] / Engine.FrameTime); i++) Engine.Frame();
                break;
            default:
                return $"can't take \"{line}\": say press NAME, drag X1 Y1 X2 Y2 [SECONDS] or wait SECONDS\n";
        }
        return Show();
    }

    // The current screen and its buttons, each visible text and what is drawn on the table.
    public static string Show()
    {
        var shown = Engine.objects.Where(go => go.activeInHierarchy).ToArray();
        var text = new StringBuilder();
        text.AppendLine($"screen: {string.Join(", ", shown.Where(go => go.GetComponent<Process>() != null).Select(go => go.name))}" +
            $"  buttons: {string.Join(", ", shown.Where(go => go.GetComponent<Button>() != null).Select(go => go.name))}");
        foreach (var label in shown.Select(go => go.GetComponent<TMP_Text>()).Where(t => t != null && t.text != ""))
            text.AppendLine($"  text {label.gameObject.name}: {label.text.Replace("\n", " / ")}");
        foreach (var renderer in shown.Select(go => go.GetComponent<Renderer>()).Where(r => r != null))
            text.AppendLine($"  drawn {renderer.gameObject.name} {renderer.transform.position} {renderer.material?.name}");
        return text.ToString();
    }
}

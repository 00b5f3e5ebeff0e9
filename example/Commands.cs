// The player's typed commands (shared/JOBS.md), one a line; the tests send the same.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands {
    /// <summary>Carries out one command and returns what it prints.</summary>
    public static string Run(string line) {
        // Splitting with RemoveEmptyEntries ignores leading and repeated spaces, so a blank or
        // all-space line gives no words and takes the empty case below.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0]) {
            case "":
                return "";
            case "frames":
                // Runs up to the given count of frames but stops as soon as the game quits, so
                // "frames 100" returns early once a quit is seen.
                for (int i = int.Parse(words[1]); i > 0 && !Host.quit; i--) {
                    Host.Frame();
                }
                return "";
            case "key":
                // The key is named as a KeyCode member, matched case-sensitively, and stays held
                // until a release command names it.
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                return "";
            case "release":
                Host.ReleaseKey(Enum.Parse<KeyCode>(words[1]));
                return "";
            case "mouse":
                Host.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return "";
            case "touch":
                // "touch none" clears all touches; otherwise exactly one touch with the given
                // phase and screen position replaces any before it, as in "touch Began 100 200".
                Host.touches = words[1] == "none" ? new Touch[0]
                    : new[] { new Touch { phase = Enum.Parse<TouchPhase>(words[1]), position = new Vector2(Number(words[2]), Number(words[3])) } };
                return "";
            case "click":
                // The optional fourth word is the value handed to the method.
                return Click(words[1], words[2], words.Length > 3 ? words[3] : null);
            case "show":
                return Show();
            default:
                // The whole line is echoed, so the output shows exactly what was not understood.
                return "unknown command: " + line + "\n";
        }
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>What a button, slider or toggle wired in the scene does.</summary>
    static string Click(string objectName, string methodName, string value) {
        // The first object with that exact name wins; when none matches, obj is null, the loop
        // gets an empty array and the "no ... on ..." reply follows.
        GameObject obj = Host.objects.Find(o => o.name == objectName);
        foreach (MonoBehaviour script in obj ? obj.GetComponents<MonoBehaviour>() : new MonoBehaviour[0]) {
            // The lookup goes component by component in their order on the object, and the first
            // component with a public method of that name is the one called.
            MethodInfo method = script.GetType().GetMethod(methodName);
            if (method != null) {
                // The value is converted to the first parameter's type, so "click Shop
                // FocusOnShipId 1" passes the int 1; with no value, args is null and the method
                // must take no parameters.
                object[] args = value == null ? null : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                // DoNotWrapExceptions lets an exception from the method reach the caller as itself
                // rather than inside a TargetInvocationException.
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
                return "";
            }
        }
        return "no " + methodName + " on " + objectName + "\n";
    }

    /// <summary>The active panels, texts, sliders and buttons that are off, the ships in play and
    /// how many bullets, hit effects, coins and explosions are in play.</summary>
    static string Show() {
        var screen = new StringBuilder();
        int bullets = 0, hits = 0, coins = 0, explosions = 0;
        foreach (GameObject obj in Host.objects) {
            // Anything off in its hierarchy, including everything under the inactive Prefabs root,
            // is neither listed nor counted.
            if (!obj.activeInHierarchy) {
                continue;
            }
            if (obj.name.EndsWith("Panel") || obj.name.EndsWith("Canvas")) {
                screen.AppendLine("panel " + obj.name);
            }
            Text text = obj.GetComponent<Text>();
            Slider slider = obj.GetComponent<Slider>();
            Button button = obj.GetComponent<Button>();
            Ship ship = obj.GetComponent<Ship>();
            if (text) {
                screen.AppendLine("text " + obj.name + ": " + text.text);
            }
            if (slider) {
                screen.AppendLine("slider " + obj.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
            }
            // Only buttons that cannot be pressed are listed, such as the shop's button for the
            // focused ship.
            if (button && !button.interactable) {
                screen.AppendLine("button " + obj.name + ": off");
            }
            // Ships at zero health are left out, even while a dying enemy stays active during its
            // OnDeath.
            if (ship && ship.curHealth > 0) {
                screen.AppendLine("ship " + obj.name + " at " + obj.transform.position + " health " + ship.curHealth + "/" + ship.maxHealth);
            }
            bullets += obj.GetComponent<Bullet>() ? 1 : 0;
            coins += obj.GetComponent<Pickup>() ? 1 : 0;
            if (obj.GetComponent<AutoDestruct>()) {
                // The discard only selects which counter to bump: copies named like
                // "ExplosionSmall(Clone)" count as explosions, others such as
                // "BulletHitSmall(Clone)" as hits.
                _ = obj.name.StartsWith("Explosion") ? explosions++ : hits++;
            }
        }
        screen.AppendLine("bullets " + bullets + ", hits " + hits + ", coins " + coins + ", explosions " + explosions);
        return screen.ToString();
    }
}

/*
 * Drives the game from text commands and shows the current scene as text. Do splits a line into
 * words, and Act dispatches on the first word to Host input calls (press, release, key, hover) or
 * to a direct control click; most commands then run at least one frame. Screen builds the text
 * view: the scene name, the clips now playing, every shown control in draw order (from Controls
 * and Collect), and the board grid when a cabinet exists. Start must run first, because
 * Host.LoadScene looks up scenes that RegisterAll adds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's commands, passed on to the game as the engine's input, and the screen as text.
/// </summary>
public static class Game
{
    /// <summary>Registers the scenes and loads the first one.</summary>
    public static void Start()
    {
        Scenes.RegisterAll();
        Host.LoadScene("Scene_Logo");
    }

    /// <summary>Runs one command; false when it is not known.</summary>
    public static bool Do(string line)
    {
        // RemoveEmptyEntries drops extra spaces, so "  tap  " gives just ["tap"]; a blank line
        // gives no words and counts as a known command.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        bool known = Act(words);
        // One more frame, so that a scene just loaded has started before it is shown.
        if (known && words[0] != "wait" && words[0] != "show") Host.Frame();
        return known;
    }

    static bool Act(string[] words)
    {
        switch (words[0])
        {
            // The seconds are parsed with the invariant culture, so "0.5" works under any locale;
            // Host.Run rounds to whole frames, so 0.5 gives 25 frames of 0.02. The command needs a
            // second word.
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            // Press and release each get their own frame, so scripts polling Input see the button
            // held in one Update and the release in the next; Release also clears the hover
            // target.
            case "tap":
                Host.Press();
                Host.Frame();
                Host.Release();
                Host.Frame();
                return true;
            case "click":
                // This takes the n-th shown control with that name, counting from 1 in Controls
                // order, so "click btOk 2" takes the second. When fewer match, ElementAtOrDefault
                // gives null and a message is printed instead. The click goes straight to
                // PerformClick, not through mouse input.
                dfControl control = Controls().Where(c => c.name == words[1]).ElementAtOrDefault(words.Length > 2 ? int.Parse(words[2]) - 1 : 0);
                if (control == null) Console.WriteLine("no visible control " + words[1]);
                else control.PerformClick();
                Host.Frame();
                return true;
            case "key":
                // Escape is the only key handled; any other key, or a bare "key", is reported as
                // unknown.
                if (words.Length < 2 || words[1] != "escape") return false;
                Host.KeyDown(KeyCode.Escape);
                Host.Frame();
                return true;
            case "select":
                // Every further word is "row,col", for example "select 0,1 0,2 1,2"; a word that
                // does not parse as integers throws.
                Select(words.Skip(1).Select(w => w.Split(',').Select(int.Parse).ToArray()));
                return true;
            // This runs no frame and changes nothing; the caller prints Screen.
            case "show":
                return true;
        }
        return false;
    }

    /// <summary>Presses on the board, passes over each cell (row 0 is the bottom row), releases.</summary>
    static void Select(IEnumerable<int[]> cells)
    {
        // First throws when no active JPIMG_Cabinet exists. The boxes are indexed [row, column].
        JPIOB_Box[,] boxes = Host.FindAll<JPIMG_Cabinet>().First().boxes;
        Host.Press();
        foreach (int[] cell in cells)
        {
            Host.MouseOver(boxes[cell[0], cell[1]].gameObject);
            // Each cell is hovered for 0.1 s, which is 5 frames, so OnMouseOver and Update run on
            // it before the pointer moves on.
            Host.Run(0.1f);
        }
        Host.Release();
        Host.Frame();
    }

    /// <summary>The shown controls, in order: hidden controls hide what they hold.</summary>
    public static List<dfControl> Controls()
    {
        var list = new List<dfControl>();
        // Roots gives a snapshot of the top-level live objects in their order in the live list.
        foreach (GameObject root in Host.Roots()) Collect(root.transform, list);
        return list;
    }

    static void Collect(Transform t, List<dfControl> list)
    {
        // Only activeSelf is checked, because the walk never enters a tree below an inactive
        // object; for every object it reaches, this matches activeInHierarchy.
        if (!t.gameObject.activeSelf) return;
        dfControl control = t.GetComponent<dfControl>();
        if (control != null)
        {
            // An invisible control is dropped together with everything below it.
            if (!control.IsVisible) return;
            list.Add(control);
        }
        var children = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) children.Add(t.GetChild(i));
        // Children are sorted by ZOrder, and children without a control count as 0; OrderBy is
        // stable, so ties keep their child order. For example, ZOrders 2, none and 1 give the
        // order none, 1, 2.
        foreach (Transform child in children.OrderBy(c => c.GetComponent<dfControl>() != null ? c.GetComponent<dfControl>().ZOrder : 0))
            Collect(child, list);
    }

    public static string Screen()
    {
        var s = new StringBuilder();
        s.Append("== ").Append(Host.Scene).Append(" ==");
        JPIMG_Audio audio = Host.FindAll<JPIMG_Audio>().FirstOrDefault();
        if (audio != null)
        {
            AudioSource music = audio.GetCurBGM();
            // The sound source is any other AudioSource on the same object as the audio script
            // that is not the current music source.
            AudioSource effects = Host.FindAll<AudioSource>().FirstOrDefault(a => a.gameObject == audio.gameObject && a != music);
            s.Append("  music: ").Append(Playing(music)).Append("  sound: ").Append(Playing(effects));
        }
        s.AppendLine();
        foreach (dfControl c in Controls()) s.AppendLine(Describe(c));
        JPIMG_Cabinet cabinet = Host.FindAll<JPIMG_Cabinet>().FirstOrDefault();
        if (cabinet != null && cabinet.boxes != null) s.Append(Board(cabinet.boxes));
        return s.ToString();
    }

    static string Playing(AudioSource source)
    {
        // "-" stands for no source, a stopped source or no clip.
        return source != null && source.isPlaying && source.clip != null ? source.clip.name : "-";
    }

    static string Describe(dfControl c)
    {
        if (c is dfCheckbox) return c.name + " " + (((dfCheckbox)c).IsChecked ? "[x] " : "[ ] ") + ((dfCheckbox)c).Text;
        if (c is dfLabel) return c.name + ": " + ((dfLabel)c).Text;
        // A button with empty text shows only its name.
        if (c is dfButton) return c.name + (((dfButton)c).Text != "" ? ": " + ((dfButton)c).Text : "");
        if (c is dfProgressBar) return c.name + ": " + ((dfProgressBar)c).Value.ToString("0.00", CultureInfo.InvariantCulture);
        if (c is dfSprite) return c.name + " (" + ((dfSprite)c).SpriteName + ")";
        if (c is dfPanel && ((dfPanel)c).BackgroundSprite != "") return c.name + " (" + ((dfPanel)c).BackgroundSprite + ")";
        return c.name;
    }

    /// <summary>The board, top row first: a digit, B a bomb, T/G a time or gold tile, # a locked
    /// tile, . an empty cell, a selected cell in brackets, * after a tile shown enlarged (a hint).</summary>
    static string Board(JPIOB_Box[,] boxes)
    {
        var s = new StringBuilder();
        // Rows go from the highest index down, so row 0, the bottom row, is printed last.
        for (int r = boxes.GetLength(0) - 1; r >= 0; r--)
        {
            for (int c = 0; c < boxes.GetLength(1); c++)
            {
                JPIOB_Icon icon = boxes[r, c].icon;
                // The checks run in order: no icon gives ".", a block "#", an item "B", and
                // anything else its number. A T or G suffix follows, so a time tile numbered 7
                // shows "7T".
                string cell = icon == null ? "." : icon.IsBlock() ? "#" : icon.IsItem() ? "B" : icon.number.ToString();
                if (icon != null && icon.itemType == JPIOB_Icon.ItemType.TimePlus) cell += "T";
                if (icon != null && icon.itemType == JPIOB_Icon.ItemType.GoldPlus) cell += "G";
                // A selected cell gets brackets instead of the hint star, for example "[7T]".
                if (boxes[r, c].GetState() == JPIOB_Box.State.Selected) cell = "[" + cell + "]";
                else if (icon != null && icon.sprite.transform.localScale.x > 1f) cell += "*";
                // Each cell is padded to 5 characters, so "[7T]" becomes " [7T]" and the columns
                // line up.
                s.Append(cell.PadLeft(5));
            }
            s.AppendLine();
        }
        return s.ToString();
    }
}

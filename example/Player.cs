using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the prefabs and scenes, runs frames and reads the player's commands.
/// </summary>
public static class Player
{
    static Dictionary<Text, string> _shown = new Dictionary<Text, string>();
    static HashSet<Animation> _played = new HashSet<Animation>();
    static string _popups;
    static string _scene;
    static float _clock;

    public static void Setup(string p_saveFolder)
    {
        StandInHost.Reset();
        Directory.CreateDirectory(p_saveFolder);
        StandInHost.PersistentDataPath = Path.GetFullPath(p_saveFolder);
        // Assets outlive scenes, so prefabs and scenes are registered once per process.
        if (Resources.Load<GameObject>("BlobPlayer") == null)
        {
            GamePrefabs.Register();
            Popups.Register();
            StandInHost.RegisterScene("SceneInit", Scenes.Init);
            StandInHost.RegisterScene("SceneMenu", Scenes.Menu);
            StandInHost.RegisterScene("SceneGame", Scenes.Game);
        }
        Bloop.Game.LoadUser();
        StandInHost.LoadScene("SceneInit");
        _shown.Clear();
        _played.Clear();
        _popups = string.Empty;
        _scene = string.Empty;
        _clock = 0;
    }

    public static void Command(string p_line)
    {
        string[] words = p_line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                GameObject target = StandInHost.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == arg);
                if (target == null)
                {
                    Console.WriteLine("no active object " + arg);
                }
                else
                {
                    // As in the engine, a failing handler is logged and the game goes on.
                    try
                    {
                        StandInHost.Click(target);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError((e.InnerException ?? e).ToString());
                    }
                }
                break;
            case "key":
                StandInHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                break;
            case "screen":
                Console.Write(Screen());
                break;
        }
    }

    // Runs the frames and tells, as the screen would, what changes: scenes, popups and animations
    // that start at once, texts twice a second.
    static void Wait(float p_seconds)
    {
        for (int frame = 0; frame < (int)System.Math.Round(p_seconds * 60); frame++)
        {
            StandInHost.Step();
            _clock += 1f / 60;
            if ((SceneSystem.LastScene ?? string.Empty) != _scene)
            {
                _scene = SceneSystem.LastScene;
                Console.WriteLine(string.Format("[{0:0.0}] scene: {1}", _clock, _scene));
            }
            string popups = string.Join(", ", OpenPopups());
            if (popups != _popups)
            {
                _popups = popups;
                Console.WriteLine(string.Format("[{0:0.0}] popups: {1}", _clock, popups));
            }
            foreach (Animation animation in StandInHost.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Animation>()).Where(a => a != null && a.isPlaying && _played.Add(a)).ToList())
            {
                Console.WriteLine(string.Format("[{0:0.0}] plays: {1}", _clock, Label(animation)));
            }
            if (frame % 30 == 29)
            {
                foreach (Text text in Texts().Where(t => !_shown.TryGetValue(t, out string s) || s != t.text))
                {
                    _shown[text] = text.text;
                    Console.WriteLine(string.Format("[{0:0.0}] {1}: {2}", _clock, Label(text), text.text));
                }
            }
        }
    }

    public static string Screen()
    {
        string screen = "scene: " + SceneSystem.LastScene + "\n";
        foreach (Text text in Texts())
        {
            screen += Label(text) + ": " + text.text + "\n";
        }
        // UI images and the world's sprites, such as the environment's background.
        foreach (GameObject shown in StandInHost.SceneObjects.Where(g => g.activeInHierarchy))
        {
            Sprite sprite = shown.GetComponent<Image>()?.sprite ?? shown.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null)
            {
                // A sprite made at run time, such as the results' capture, has no name: its size stands for it.
                screen += Label(shown.transform) + ": [" + (sprite.name != string.Empty ? sprite.name : sprite.rect.width + "x" + sprite.rect.height) + "]\n";
            }
        }
        AudioSource music = StandInHost.SceneObjects.Select(g => g.GetComponent<AudioSystem>()).FirstOrDefault(a => a != null)?.m_music;
        screen += music == null ? string.Empty : "music: " + music.clip?.name + (music.mute ? " (muted)" : music.isPlaying ? string.Empty : " (stopped)") + "\n";
        HorizontalScrollSnap pager = StandInHost.SceneObjects.Select(g => g.GetComponent<HorizontalScrollSnap>()).FirstOrDefault(p => p != null && p.gameObject.activeInHierarchy);
        screen += pager == null ? string.Empty : "page: " + pager.CurrentPage + "\n";
        screen += "buttons: " + string.Join(", ", StandInHost.SceneObjects.Where(g => g.activeInHierarchy && g.GetComponent<ButtonCall>() != null).Select(g => g.name)) + "\n";
        return screen + "popups: " + string.Join(", ", OpenPopups()) + "\n";
    }

    // Objects named after their field get their parent's name in front, e.g. Mission/m_progressText.
    static string Label(Component p_component)
    {
        Transform parent = p_component.transform.parent;
        return p_component.name.StartsWith("m_") && parent != null ? parent.name + "/" + p_component.name : p_component.name;
    }

    static IEnumerable<Text> Texts()
    {
        return StandInHost.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && !string.IsNullOrEmpty(t.text));
    }

    static IEnumerable<string> OpenPopups()
    {
        return StandInHost.SceneObjects.Where(g => g.activeInHierarchy && g.transform.parent == null && Popups.Names.Contains(g.name.Replace("(Clone)", string.Empty))).Select(g => g.name.Replace("(Clone)", string.Empty));
    }
}

/// <summary>
/// Stands for a button's onClick call set in the scene: the target is a reference, so Instantiate points it at the clone.
/// </summary>
public class ButtonCall : MonoBehaviour, IPointerDownHandler
{
    public Component m_target;
    public string m_method;
    public string m_arg;

    public void OnPointerDown(PointerEventData p_event)
    {
        MethodInfo method = m_target.GetType().GetMethod(m_method);
        method.Invoke(m_target, method.GetParameters().Length == 0 ? null : new object[] { m_arg });
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    // The three power buttons, clicked or keyed A, Z and E, and the view that tells what the race shows.
    static void Powers(GameObject p_hud, GameplayController p_gameplay)
    {
        RaceView view = Build.Add<RaceView>(p_hud);
        view.m_gameplay = p_gameplay;
        view.m_powers = new List<PowerController>();
        for (int i = 0; i < 3; i++)
        {
            PowerController power = Build.Add<PowerController>(Build.Child(p_hud, "Power" + i));
            power.m_indexPower = i;
            Build.Fill(power).m_animation.clip = new AnimationClip();
            Button(power.gameObject, null, power, "Trigger");
            view.m_powers.Add(power);
        }
    }
}

/// <summary>
/// Stands for what the race draws, which the stand-in engine does not: prints, as they change, each
/// racer's look (the parts SkinDisplay shows), the power buttons and the stain on screen, and each
/// power object or effect as it appears.
/// </summary>
public class RaceView : MonoBehaviour
{
    public GameplayController m_gameplay;
    public List<PowerController> m_powers;

    Dictionary<Object, string> _shown = new Dictionary<Object, string>();
    HashSet<GameObject> _appeared = new HashSet<GameObject>();
    HashSet<string> _effects;

    void Start()
    {
        _effects = new HashSet<string>(Bloop.Game.Data.m_powers.Where(p => p.m_object != null).Select(p => p.m_object.name)) { "LauncherBomb", "Explosion", "DeathBlob" };
    }

    void LateUpdate()
    {
        foreach (Transform racer in GameplayController.Blobs)
        {
            Blob blob = racer.GetComponent<Blob>();
            SkinDisplay display = blob.m_display;
            string[] look = { blob.Killed ? (display.m_body.activeSelf ? "dead" : "dead, hidden") : blob.Invincibility ? "blinking" : null,
                display.m_shield.activeSelf ? "shield" : null, display.m_laserRing.activeSelf ? "laser ring" : null,
                display.m_laserRingUlti.activeSelf ? "laser ring (ulti)" : null, display.m_ulti.activeSelf ? "ulti" : null,
                display.m_flash.activeSelf ? "flash" : null, display.m_stain.activeSelf ? "stain" : null };
            Show(blob, Name(blob), string.Join(", ", look.Where(w => w != null).DefaultIfEmpty("normal")));
        }
        foreach (PowerController power in m_powers.Where(p => p.gameObject.activeSelf))
        {
            Show(power, power.name, power.m_image.sprite.name + " x" + power.m_counterText.text + (power.m_image.color.Equals(UISystem.Settings.m_colorPowerDisabled) ? ", greyed out" : string.Empty));
        }
        ParticleSystem stain = m_gameplay.m_stains[0];
        Show(stain, "screen stain", stain.gameObject.activeSelf ? m_gameplay.m_stainMaterial.mainTexture.name : "none");

        foreach (GameObject go in StandInHost.SceneObjects.Where(g => g.transform.parent == null && _effects.Contains(g.name.Replace("(Clone)", string.Empty))).ToList())
        {
            if (go.activeSelf && _appeared.Add(go))
            {
                Blob sender = go.GetComponent<Kill>() != null ? go.GetComponent<Kill>().m_sender : go.GetComponent<Stain>() != null ? go.GetComponent<Stain>().m_sender : null;
                Print(string.Format("appears: {0}{1} at ({2:0.0}, {3:0.0})", go.name.Replace("(Clone)", string.Empty), sender != null ? " from " + Name(sender) : string.Empty, go.transform.position.x, go.transform.position.y));
            }
            else if (!go.activeSelf)
            {
                _appeared.Remove(go);
            }
        }
    }

    static string Name(Blob p_blob)
    {
        return p_blob.m_player ? "Player" : p_blob.m_opponentSetting.m_name;
    }

    // Prints p_state when it differs from what was last shown for p_key (nothing shown reads as "normal" or "none").
    void Show(Object p_key, string p_name, string p_state)
    {
        string shown;
        if (_shown.TryGetValue(p_key, out shown) ? shown != p_state : p_state != "normal" && p_state != "none")
        {
            Print(p_name + ": " + p_state);
        }
        _shown[p_key] = p_state;
    }

    static void Print(string p_line)
    {
        System.Console.WriteLine(string.Format("[{0:0.0}] {1}", Time.time, p_line));
    }
}

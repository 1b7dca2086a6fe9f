/*
 * Drives one power button: Start shows it only if the selected skin owns the power in this slot,
 * then loads its type, use count and icons. A hotkey or Trigger fires the power through
 * PowerSystem when the game allows it, and SetUsed counts down uses, greying the button out at
 * zero. PowerData maps a power's style to its counter sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerController : MonoBehaviour
{
	public int m_indexPower;
	public Image m_image;
	public Image m_counter;
	public Text m_counterText;
	public Animation m_animation;


	SkinSetting _skin;
	PowerType _powerType;
	Material _material;
	bool _used;
	int _count;

	public void Awake()
	{
		// Cloning the material keeps the grey-out shader values set in SetUsed off other images
		// sharing the original.
		_material = Instantiate(m_image.material);
		m_image.material = _material;
	}

	void Start()
	{
		_skin = Bloop.Game.User.SkinSelected;
		// Deactivating stops Update, so the hotkey does nothing for an unowned power; the rest of
		// Start still runs.
		gameObject.SetActive(Bloop.Game.HasPower(_skin.m_id, m_indexPower));

		if (m_indexPower == 0)
		{
			_powerType = _skin.m_powerA;
		}
		else if (m_indexPower == 1)
		{
			_powerType = _skin.m_powerB;
		}
		else
		{
			_powerType = _skin.m_powerC;
		}

		// Game data must hold a PowerData for this type; otherwise d is null and the next line
		// throws.
		PowerData d = Bloop.Game.Data.m_powers.Find(p => p.m_type == _powerType);
		_count = d.m_count;
		UpdateCounter();
		m_counter.sprite = d.CounterBackground;
		m_image.sprite = d.m_iconGame != null ? d.m_iconGame : d.m_icon;
	}

	void UpdateCounter()
	{
		m_counter.gameObject.SetActive(_count > 1);
		m_counterText.text = _count.ToString();
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.A) && m_indexPower == 0 ||
			Input.GetKeyDown(KeyCode.Z) && m_indexPower == 1 ||
			Input.GetKeyDown(KeyCode.E) && m_indexPower == 2)
		{
			Trigger();
		}
	}

	public void Trigger()
	{
		bool canBeUsed = true;
		// A shield power can't stack on an active shield, nor a laser-ring or DarkSide power on an
		// active laser ring.
		if(GameplayController.PlayerBlob.HasShield && (_powerType == PowerType.Shield || _powerType == PowerType.Shield2) ||
			GameplayController.PlayerBlob.HasLaserRing && (_powerType == PowerType.LaserRing || _powerType == PowerType.LaserRing2 || _powerType == PowerType.DarkSide))
		{
			canBeUsed = false;
		}

		if (canBeUsed && !_used && GameController.IsStarted && !GameController.IsGameOver && !GameplayController.PlayerBlob.Killed)
		{
			m_animation.Stop();
			m_animation[m_animation.clip.name].normalizedTime = 0;
			m_animation.Play();

			SetUsed();
			PowerSystem.Trigger(_powerType, GameplayController.PlayerMove, GameplayController.PlayerBlob);
		}
	}

	private void SetUsed()
	{
		_count--;

		// A power starting at 3 uses greys out on the third trigger, after which _used blocks
		// Trigger.
		if (_count == 0)
		{
			_used = true;
			_material.SetFloat("_EffectAmount", 1);
			_material.SetFloat("_BrightnessAmount", 0.5f);
			m_image.color = UISystem.Settings.m_colorPowerDisabled;
		}

		UpdateCounter();
	}
}

[System.Serializable]
public class PowerData
{
	public PowerType m_type;
	public PowerStyle m_style;
	public int m_stars;
	public int m_count;
	public Sprite m_icon;
	public Sprite m_iconGame;
	public GameObject m_object;
	public string m_localizeKey;

	public Sprite CounterBackground
	{
		get
		{
			// Styles other than the three listed get no counter background.
			if (m_style == PowerStyle.Defensive)
			{
				return UISystem.Settings.m_powerCounterDefensive;
			}
			else if (m_style == PowerStyle.Aggressive)
			{
				return UISystem.Settings.m_powerCounterAggressive;
			}
			else if (m_style == PowerStyle.Utility)
			{
				return UISystem.Settings.m_powerCounterUtility;
			}

			return null;
		}
	}
}

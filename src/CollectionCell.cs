/*
 * Shows one skin in a horizontally scrolling collection and shrinks and shifts it the farther it
 * sits from a reference point. SetSetting binds the skin and refreshes the frame, selection and
 * lock markers from the game's ownership and league data, and a NewSkinEvent for that skin
 * refreshes them again. SetPosRef and every Update recompute scale and offset from the parent's
 * scroll position. Select stores the skin as the user's choice, refreshes the environment and
 * loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionCell : MonoBehaviour {

    public float m_cellWidth;
    public float m_maxScaleDown;

    private Transform _transform;
    private Vector3 _posRef;
    public Transform m_root;
    private Vector3 _scale;
    private Vector3 _localPos;
    public Image m_background;
    
    private SkinSetting _setting;

    public int m_index;
    public bool m_unused;
    public GameObject m_select;
    public GameObject m_lock;
    public GameObject m_lockLeague;
    public Text m_leaguePoint;

    void Awake () {
        _transform = transform;
        NotificationSystem.Subscribe(this);
    }

    public void SetPosRef(Vector3 p_posRef)
    {
        _posRef = p_posRef;
        UpdateScale();
    }

    public void SetSetting(SkinSetting p_setting) {
        _setting = p_setting;
        UpdateDisplay();
    }

    public void HandleEvent(NewSkinEvent p_event)
    {
        if (_setting != null && p_event.m_id == _setting.m_id) {
            UpdateDisplay();
        }
    }

    private void UpdateDisplay() {
        bool owned = Bloop.Game.HasSkin(_setting.m_id);
        int pointsNeeded = Bloop.Game.AvailableSkin(_setting.m_id);
        // The plain lock shows only for unowned skins whose league is reached. The league lock
        // shows while league points are still needed.
        bool leagueReached = pointsNeeded == 0;

        m_background.sprite = owned ? UISystem.Settings.m_frameOn : UISystem.Settings.m_frameOff;
        m_select.SetActive(owned);
        m_lock.SetActive(!owned && leagueReached);
        m_lockLeague.SetActive(!leagueReached);
        m_leaguePoint.text = pointsNeeded.ToString();
    }
   
    void UpdateScale()
    {
        // Example with width 200 and m_maxScaleDown 0.8: displacement is 160, and maxOffset is
        // (int)40 / 2 = 20 in integer division. A cell 80 units from the reference gets ratio 0.5,
        // which gives scale 0.9 and an x offset of ±10.
        float displacement = m_maxScaleDown * m_cellWidth;
        int maxOffset = (int)(m_cellWidth - displacement) / 2;
        float ratio = Mathf.Abs(_posRef.x + _transform.parent.localPosition.x) / displacement;

        // Scale
        _scale = m_root.localScale;
        // Mathf.Lerp clamps the ratio to 1, so cells beyond the displacement distance stay at
        // m_maxScaleDown and the full offset.
        _scale = Vector3.one * Mathf.Lerp(1f, m_maxScaleDown, ratio);
        m_root.localScale = _scale;

        // Position
        _localPos = m_root.localPosition;
        // The offset's sign follows which side of the reference point the cell is on.
        _localPos.x = Mathf.Lerp(0f, (_transform.parent.localPosition.x + _posRef.x) < 0f ? -maxOffset : maxOffset, ratio);
        m_root.localPosition = _localPos;
    }

    void Update ()
    {
        UpdateScale();
    }

    public void Select()
    {
        Bloop.Game.User.m_skinSelected = _setting.m_id;
        NotificationSystem.Publish(new SkinSelectionEvent(_setting, true));
        EnvironmentController.RefreshEnvironment();
        SceneSystem.Load("SceneGame"); 
    }
}

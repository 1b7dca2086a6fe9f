// Stand-in for the UI add-on's horizontal scroll snap: a small pager over the children of m_content.
using UnityEngine;

/// <summary>
/// Lays the children of m_content out one page width apart and moves m_content so that the current
/// page sits at its origin. Animated moves ease there in Update; others snap.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
    public Transform m_content;
    public float m_pageWidth = 1;
    public float m_speed = 10;

    int _page;
    bool _moving;

    public int CurrentPage
    {
        get { return _page; }
    }

    public void AddChild(GameObject p_child)
    {
        p_child.transform.SetParent(m_content, false);
    }

    public void RefreshPos()
    {
        for (int i = 0; i < m_content.childCount; i++)
        {
            m_content.GetChild(i).localPosition = new Vector3(i * m_pageWidth, 0, 0);
        }
    }

    public Vector3 GetPositionFromIndex(int p_index)
    {
        return new Vector3(-p_index * m_pageWidth, 0, 0);
    }

    public void GoToScreen(int p_page)
    {
        GoToScreen(p_page, true);
    }

    public void GoToScreen(int p_page, bool p_animate)
    {
        // A page past the last one goes to the last one.
        if (p_page > m_content.childCount - 1)
        {
            p_page = m_content.childCount - 1;
        }
        if (p_page < 0)
        {
            p_page = 0;
        }

        _page = p_page;
        _moving = p_animate;
        if (!p_animate)
        {
            m_content.localPosition = GetPositionFromIndex(_page);
        }
    }

    void Update()
    {
        if (_moving)
        {
            Vector3 target = GetPositionFromIndex(_page);
            m_content.localPosition = Vector3.Lerp(m_content.localPosition, target, Time.deltaTime * m_speed);
            // Snapped once close, so the ease ends.
            if (Mathf.Abs(m_content.localPosition.x - target.x) < m_pageWidth * 0.01f)
            {
                m_content.localPosition = target;
                _moving = false;
            }
        }
    }
}

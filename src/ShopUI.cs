/*
 * Drives a shop screen with four header tabs above one vertical scroll area. Selecting a tab
 * enlarges its header and jumps the scroll content to that section's Y position. Scrolling by hand
 * highlights the tab whose section range holds the current position. The jump is stored in targetY
 * and applied in the next Update.
 */
using UnityEngine;

public class ShopUI : MonoBehaviour
{
    private ShopUI _instance;
    public ShopUI Instance
    {
        get
        {
            return _instance;
        }
    }

    private Transform tr;
    private RectTransform contentRectTr;
    private Transform[] tabs = new Transform[4] { null, null, null, null };
    /// <summary>
    /// Content Y for each tab's section, in ascending order. Entry 0 is 1 rather than 0 because
    /// Update treats a targetY of 0 or below as no pending jump.
    /// </summary>
    private float[] jumpPosY = { 1, 526, 922, 1324 };
    float targetY = -1;
    int currentTab = 0;

    void Start()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        tr = transform;
        // The tab order here must match jumpPosY.
        tabs[0] = tr.FindChild("Base/Header/Fragment");
        tabs[1] = tr.FindChild("Base/Header/Item");
        tabs[2] = tr.FindChild("Base/Header/Ruby");
        tabs[3] = tr.FindChild("Base/Header/Coin");
        contentRectTr = tr.FindChild("ScrollRect/Content").GetComponent<RectTransform>();

        OnTabSelected(0);
        currentTab = 0;
    }

    void Update()
    {
        if (targetY > 0)
        {
            var p = targetY;
            // The pending value is cleared before it is applied, so the jump runs once and does
            // not fight later scrolling.
            targetY = -1;
            if (contentRectTr.anchoredPosition.y != p)
            {
                contentRectTr.anchoredPosition = new Vector2(contentRectTr.anchoredPosition.x, p);
            }
        }
    }

    public void OnTabSelected(int index)
    {
        // Add : 2014.11.28 - Change scales
        ChangeTabScale(index);
        targetY = jumpPosY[index];
        currentTab = index;
    }

    private void ChangeTabScale(int index)
    {
        // currentTab is updated here so that OnScrollValueChanged can skip tabs that are already
        // highlighted.
        currentTab = index;

        for (int i = 0; i < tabs.Length; i++)
        {
            if (i == index)
            {
                // Only the selected tab is enlarged to 1.2 and shows its Frame child.
                tabs[i].localScale = Vector3.one * 1.2f;
                tabs[i].FindChild("Frame").gameObject.SetActive(true);
            }
            else
            {
                tabs[i].localScale = Vector3.one;
                tabs[i].FindChild("Frame").gameObject.SetActive(false);
            }
        }
    }

    public void OnScrollValueChanged()
    {
        float p = contentRectTr.anchoredPosition.y;

        // The ranges come from jumpPosY. For example, y = 700 is at least 526 and below 922, so
        // tab 1 is highlighted. The currentTab checks prevent rescaling while the position stays
        // inside one range.
        if (p < jumpPosY[1] && currentTab != 0)
        {
            ChangeTabScale(0);
        }
        else if (p >= jumpPosY[1] && p < jumpPosY[2] && currentTab != 1)
        {
            ChangeTabScale(1);
        }
        else if (p >= jumpPosY[2] && p < jumpPosY[3] && currentTab != 2)
        {
            ChangeTabScale(2);
        }
        else if (p >= jumpPosY[3] && currentTab != 3)
        {
            ChangeTabScale(3);
        }
    }
}

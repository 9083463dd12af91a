using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the hall's screens. It lives in the first scene and survives scene loads, holding the
/// widgets the hall screens share (indicator, the avatar player). Each time the hall scene loads,
/// GameHall attaches its UI root: the BaseUIs under it are collected and hidden, and WantToShow
/// shows the one asked for with WantToShowName before the load (MainUI after login, LevelPrepareUI
/// after a match). unAttach forgets the hall's screens when a match is about to load. Screens are
/// found by BaseUI.Name. Showing a screen hides the current one (which becomes the last one, for
/// ReturnLastUI); a BasePanel opens over the current screen instead, until RemovePanel.
/// </summary>
public class UIManager : SceneSingletonRequireExisting<UIManager>
{
    public CurrencyIndicator indicator;
    public HumanoidAnimation player;

    private Transform uiRoot;
    private readonly List<BaseUI> uis = new List<BaseUI>();
    private BaseUI currentUI;
    private BaseUI lastUI;
    private string wantToShowName;

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Attach(Transform root)
    {
        unAttach();
        uiRoot = root;
        CollectUIs(root);
        foreach (BaseUI ui in uis)
        {
            ui.gameObject.SetActive(false);
        }
    }

    public void unAttach()
    {
        uiRoot = null;
        uis.Clear();
        currentUI = null;
        lastUI = null;
    }

    public void WantToShowName(string name)
    {
        wantToShowName = name;
    }

    public void WantToShow()
    {
        if (!string.IsNullOrEmpty(wantToShowName))
        {
            string name = wantToShowName;
            wantToShowName = null;
            ShowUIByName(name);
        }
    }

    public void ShowUIByName(string name)
    {
        BaseUI target = uis.Find(ui => ui != null && ui.Name == name);
        if (target == null)
        {
            DebugUtil.Warn("UIManager: no UI named {0} under {1}", name, uiRoot != null ? uiRoot.name : "nothing");
            return;
        }
        if (target is BasePanel)
        {
            target.gameObject.SetActive(true);
            target.OnEnter();
            return;
        }
        if (target == currentUI)
        {
            return;
        }
        lastUI = currentUI;
        Switch(target);
    }

    public void ReturnLastUI()
    {
        if (lastUI != null)
        {
            BaseUI target = lastUI;
            lastUI = null;
            Switch(target);
        }
    }

    public void RemovePanel(BasePanel panel)
    {
        panel.OnExit();
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fits a UI object just put under a new parent to it: no offset, no scaling.
    /// </summary>
    public void ResetRectTransform(GameObject obj)
    {
        Transform transform = obj.transform;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
    }

    private void Switch(BaseUI target)
    {
        if (currentUI != null)
        {
            currentUI.OnExit();
            currentUI.gameObject.SetActive(false);
        }
        currentUI = target;
        target.gameObject.SetActive(true);
        target.OnEnter();
    }

    private void CollectUIs(Transform node)
    {
        BaseUI ui = node.GetComponent<BaseUI>();
        if (ui != null)
        {
            uis.Add(ui);
        }
        foreach (Transform child in node)
        {
            CollectUIs(child);
        }
    }
}

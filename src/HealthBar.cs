/*
 * Shows a player's name and health as pips taken from the fx/HealthBar prefab. create instantiates
 * the prefab and calls Init, which must come before createHealhBarWithMaxHealth because that
 * method fills _spriteArray with the pips in health order. updateCurrentHealthWithHealth then
 * shrinks away lost pips and tints the rest once health falls to 2 or less. Resurrection restores
 * every recorded pip, and SetOpacity fades the name, pips and backgrounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public TextMesh playerName;
    private bool _isMysteriousHealthBar;
    private bool _healthBarCreated;
    private bool _doubleHealth;

    private int _maxHealth;
    private int _currentHealth;

    /// <summary>
    /// The pip for health point i sits at index i; entries from index 12 on are second-layer pips.
    /// </summary>
    private List<GameObject> _spriteArray;

    private bool _removed;

    /// <summary>
    /// Makes the danger tint apply once per life; Resurrection clears it.
    /// </summary>
    bool healthDanger;

    Color doubleHealthColor = new Color(1.0f, 0.3f, 0.0f);
    Color normalHealthColor = new Color(1.0f, 0.6f, 0.0f);
    Color dangerHealthColor = new Color(1.0f, 0.25f, 0.0f);

    /// <summary>
    /// Parallel lists from the prefab that are indexed together, so dot needs at least as many
    /// entries as dotBg, whose count bounds the pips.
    /// </summary>
    public List<GameObject> dotBg = new List<GameObject>();
    public List<GameObject> dot = new List<GameObject>();


    public void Init()
    {
        _spriteArray = new List<GameObject>();
    }

    public static HealthBar create()
    {
        GameObject objectPrefab = (GameObject)Resources.Load("fx/HealthBar");

        var gameObject = Instantiate(objectPrefab) as GameObject;
        var healthBar = gameObject.GetComponent<HealthBar>();
        healthBar.Init();

        healthBar.playerName.gameObject.SetActive(true);

        return healthBar;
    }

    public void SetPlayerName(string name)
    {
        playerName.text = name;
    }

    public void SetPlayerNameColor(Color color)
    {
        playerName.color = color;
    }

    public void SetOpacity(float Opacity)
    {
        playerName.color = new Color(playerName.color.r, playerName.color.g, playerName.color.b, Opacity);

        foreach (GameObject obj in _spriteArray)
        {
            GameObject skullSprite = obj;
            ZCUtility.SetOpacity(skullSprite.GetComponent<SpriteRenderer>(), Opacity);
        }
        foreach (GameObject obj in dotBg)
        {
            GameObject dotBgSprite = obj;
            // Backgrounds get 30 percent of the requested opacity, so 0.5 becomes 0.15.
            ZCUtility.SetOpacity(dotBgSprite.GetComponent<SpriteRenderer>(), Opacity * 0.3f);
        }
    }

    public void updateCurrentHealthWithHealth(int health)
    {
        if (_removed)
            return;

        int oldHealth = health;

        // Walks down from the old health to the new one inclusive and fades pip indices at or
        // above the new value. Going from 5 to 3 visits 5, 4 and 3, and with five pips index 5
        // fails the count check. A rise in health runs no iterations.
        for (var i = _currentHealth; i >= health; i--)
        {
            // fade out the sprite we removed.
            if (_spriteArray.Count > i)
            {

                var sprite = _spriteArray[i];

                var scale0action = ZCUtility.CreateScaleToAction(this, true, sprite.transform, 0.15f, 0, EaseType.normal);
                var removeSelfAction = ZCUtility.CreateCallbackAction(this, delegate()
                {
                    sprite.SetActive(false);
                });

                var sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { scale0action, removeSelfAction }, AnimationTags.ACTION_TAG_NO_ANIMATION);
                ZCUtility.StartAction(this, true, sequence, null);
            }
        }

        // Only pips below the new health are tinted; at 0 none are, but the flag is still set.
        if (health <= 2 && !healthDanger)
        {
            for (int i = 0; i < health; i++)
            {
                ZCUtility.SetColor(_spriteArray[i].GetComponent<SpriteRenderer>(), dangerHealthColor);
            }
            healthDanger = true;
        }

        _currentHealth = health;
    }

    public void Resurrection()
    {
        foreach (GameObject obj in _spriteArray)
        {
            var skullSprite = obj;
            ZCUtility.SetColor(skullSprite.GetComponent<SpriteRenderer>(), normalHealthColor);
            skullSprite.SetActive(true);
            ZCUtility.SetScale(skullSprite, 0.8f);
        }

        _currentHealth = _maxHealth;

        healthDanger = false;
    }

    public void removeHealthBar()
    {
    }

    public void createHealhBarWithMaxHealth(int health, bool MysteriousHealthBar, bool forceCreate = false)
    {
        if (_removed)
            return;

        // After the first build, only forceCreate rebuilds.
        if (_healthBarCreated && (!forceCreate))
            return;

        _spriteArray.Clear();

        _isMysteriousHealthBar = MysteriousHealthBar;
        _healthBarCreated = true;

        _maxHealth = health;
        _currentHealth = health;

        var oriHealth = health;

        for (int i = 0; i < dotBg.Count; i++)
        {
            if (i >= health)
            {
                dotBg[i].SetActive(false);
                dot[i].SetActive(false);
            }
            else
            {
                // Pips from index 12 on wrap to column position i % 12 and are drawn over the pip
                // at that index, without a background.
                int currentX = (i % 12);

                var doubleHealth = false;
                if (i > 11)
                    doubleHealth = true;

                float maxColomn = 5;

                bool needScale = false;

                // Rows hold 3 pips for health 3, 6 or 9 and 5 otherwise, with tighter spacing and
                // smaller pips from 10 up; fewer pips than a row's width make a single row.
                if (oriHealth == 3 || oriHealth == 6 || oriHealth == 9)
                    maxColomn = 3;
                else if (oriHealth >= 10)
                    needScale = true;

                if (oriHealth < maxColomn)
                    maxColomn = oriHealth;

                float maxRow = maxColomn;

                // The last partial row is centred on its own count. For health 7 the threshold is
                // 5, so pips 5 and 6 get maxRow 2 and land at x -7.5 and 7.5 with y -25, while a
                // full row of five runs from 30 down to -30.
                if (currentX >= Mathf.Floor(oriHealth / maxColomn) * maxColomn)
                    maxRow = oriHealth % (int)maxColomn;

                float intervalX = 15;
                float intervalY = 15;

                if (needScale)
                {
                    intervalX = 12;
                    intervalY = 12;
                }

                GameObject dotBgObj = null;

                if (!doubleHealth)
                {
                    dotBgObj = dotBg[i];
                    dotBgObj.SetActive(true);
                    var sprite0 = dotBgObj.GetComponent<SpriteRenderer>();
                    // The background is black at 30 percent alpha.
                    ZCUtility.SetColor(sprite0, new Color(0.0f, 0.0f, 0.0f, 0.3f));
                    ZCUtility.SetPosition(dotBgObj, new Vector2(-intervalX * (currentX % (int)maxRow) + intervalX * (maxRow - 1.0f) * 0.5f, -intervalY * Mathf.Floor(currentX / maxColomn) - 10));
                    ZCUtility.SetZOrder(dotBgObj, 1.0f);


                    if (needScale)
                        ZCUtility.SetScale(dotBgObj, 0.8f);
                }

                GameObject dotObj = dot[i];
                dotObj.SetActive(true);
                var sprite1 = dotObj.GetComponent<SpriteRenderer>();

                if (doubleHealth)
                {
                    ZCUtility.SetColor(sprite1, doubleHealthColor);
                    // _spriteArray[currentX] already exists because index i minus 12 was added on
                    // an earlier pass.
                    ZCUtility.SetPosition(dotObj, ZCUtility.GetPosition(_spriteArray[currentX]));
                    ZCUtility.SetZOrder(dotObj, -1.0f);
                }
                else
                {
                    ZCUtility.SetColor(sprite1, normalHealthColor);
                    ZCUtility.SetPosition(dotObj, ZCUtility.GetPosition(dotBgObj));
                    ZCUtility.SetZOrder(dotObj, 0.0f);
                }

                // 0.75 is the base pip scale, replaced by 0.6 when spacing is tightened.
                ZCUtility.SetScale(dotObj, 0.75f);

                if (needScale)
                {
                    ZCUtility.SetScale(dotObj, 0.6f);
                }

                _spriteArray.Add(dotObj);
            }
        }
    }
}

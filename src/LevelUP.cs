/*
 * Runs the level-up choice screen. Opening it freezes time, shows the panel and deals out upgrade
 * options. Each option raises one Player stat by a random percentage and then closes the panel,
 * which sets timeScale back to 1. setLevelUpButtons deals the four upgrade actions onto the
 * buttons without repeats. Each button's label comes from strings at the same index as its action,
 * so strings must list labels in the action order: speed, damage, stamina refill, max health.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUP : MonoBehaviour
{
    [SerializeField]
    private List<Button> buttons = new List<Button>();

    [SerializeField]
    private List<TextMeshProUGUI> textMeshPros= new List<TextMeshProUGUI>();

    [SerializeField]
    private List<string> strings = new List<string>();

    [SerializeField]
    GameObject player;


    /// <summary>
    /// Upgrade percentages come from integer Random.Range(min, max), so the defaults give 5, 6 or 7
    /// and never 8.
    /// </summary>
    [SerializeField]
    private int min = 5;

    [SerializeField]
    private int max = 8;


    [SerializeField]
    GameObject levelUpGameobject;






    void Start()
    {
        setActiveFalseLevelUpGameobject();
    }

    public void IncreaseMovementSpeed(float increasePercent) {
        float moveSpeed = player.GetComponent<Player>().moveSpeed;
        // The stat grows by a percentage: speed 2.5 with a roll of 6 becomes 2.5 + 0.15 = 2.65.
        player.GetComponent<Player>().moveSpeed = moveSpeed + ((increasePercent * moveSpeed) / 100);
        setActiveFalseLevelUpGameobject();
    }
    public void IncreaseDamage(float increasePercent) {
        float playerDamage = player.GetComponent<Player>().playerDamage;
        player.GetComponent<Player>().playerDamage = playerDamage + ((increasePercent * playerDamage) / 100);
        setActiveFalseLevelUpGameobject();
    }
    public void IncreaseStanimaRetime(float increasePercent) {
        float stanimaRetime = player.GetComponent<Player>().stanimaReTime;
        // Here the percentage is subtracted, which shortens the stamina refill wait: 1 second with
        // a roll of 5 becomes 0.95.
        player.GetComponent<Player>().stanimaReTime = stanimaRetime - ((increasePercent * stanimaRetime) / 100);
        setActiveFalseLevelUpGameobject();
    }
    public void IncreasePlayerMaxHealth(float increasePercent)
    {
        float playerMaxHealth = player.GetComponent<Player>().playerMaxHealth;
        player.GetComponent<Player>().playerMaxHealth = playerMaxHealth + ((increasePercent * playerMaxHealth) / 100);
        setActiveFalseLevelUpGameobject();
    }

    public void setActiveFalseLevelUpGameobject() {
        levelUpGameobject.SetActive(false);
        Time.timeScale = 1f;

    }
    public void setActiveTrueLevelUpGameobject()
    {
        Time.timeScale = 0f;
        levelUpGameobject.SetActive(true);
        setLevelUpButtons(buttons);
    }
    public List<Action> methods;
    public void setLevelUpButtons(List<Button> buttonList) {
        // Works on a copy so the serialized labels stay whole for the next level-up.
        List<string> tempStringList = new List<string>(strings);

        methods = new List<Action>
        {
            () => IncreaseMovementSpeed(getRandomNumber(min, max)),
            () => IncreaseDamage(getRandomNumber(min, max)),
            () => IncreaseStanimaRetime(getRandomNumber(min, max)),
            () => IncreasePlayerMaxHealth(getRandomNumber(min, max))
        };



        foreach (Button button in buttonList)
        {
            // Picks from the actions still left and then removes it. The action list and the label
            // copy shrink in step, so the same index finds matching entries in both.
            int index = getRandomNumber(0, methods.Count);

            // Clearing old listeners keeps actions from earlier level-ups from staying attached to
            // the button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(methods[index].Invoke);
            methods.RemoveAt(index);

            button.GetComponentInChildren<TextMeshProUGUI>().text = tempStringList[index];
            tempStringList.RemoveAt(index);
        }

    }
    private int getRandomNumber(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }
}

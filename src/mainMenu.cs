using UnityEngine;
using UnityEngine.UI;

public class mainMenu : MonoBehaviour
{
    public Text cashText;
    public Text cashText1;
    public GameObject shopPanel;

    void Start()
    {
        cashText.text = levelManager.instance.cash.ToString();
        cashText1.text = levelManager.instance.cash.ToString();
        // The level's shop button opens the menu on the shop.
        if (levelManager.instance.isShop)
        {
            shopPanel.SetActive(true);
            levelManager.instance.isShop = false;
        }
    }
}

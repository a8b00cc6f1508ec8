/*
 * Keeps one selected turret among Items. Select saves the item's identifier, sets its sprite on
 * the GameManager and deselects every other item. UpdateSelected reapplies the saved choice, and
 * RemoveAds unlocks every item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class ShopManager : MonoBehaviour{
	public List<ShopItem> Items;

    private void Awake()
    {
        foreach(var item in Items)
        {
            item.ShopManager = this;
        }
    }

    public void RemoveAds()
    {
        foreach(var item in Items)
        {
            item.Unlock();
        }
    }

    public void UpdateSelected() {
		var index = PlayerPrefs.GetInt("SelectedTurret", 0);
		// The saved identifier must match some item's Identifier, since the result is used without
		// a null check.
		var item = Items.FirstOrDefault(x => x.Identifier == index);
		item.ShopManager = this;
		item.Select();
	}

	public void Select(ShopItem item) {
        PlayerPrefs.SetInt("SelectedTurret", item.Identifier);
		GameManager.SetTurret(item.Image.sprite);
        foreach (var shopItem in Items.Where(shopItem => shopItem != item))
        {
            shopItem.Deselect();
        }
	}
}

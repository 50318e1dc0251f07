/*
 * Data asset describing one item: id, texts, icon, price, count, and values for healing, mana,
 * armor, invincibility and revival.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Item", menuName = "Inventory/Item")]
public class Item : ScriptableObject
{
    public int id;
    public string name;
    public string description;
    public Sprite image;

    public int hpGiven;
    public bool invincibility;
    public int price;
    public int count;
    public bool reborn;
    public int armor;

    public int mana;
    
}

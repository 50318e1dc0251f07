/*
 * Data asset storing one armor piece's id, texts, armor value and price.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Armor", menuName = "Inventory/Armor")]
public class Armor : ScriptableObject
{
    public int id;
    public string namae;
    public string description;
    public int armor;
    public int price;
}

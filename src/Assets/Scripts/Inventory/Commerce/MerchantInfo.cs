/*
 * Describes a merchant to other systems: its inventory, what it asks for, which character it is
 * and its icon. For the VS character, Start replaces the inventory with the one on
 * ArtisticVariablesController.current's GameObject.
 */
using UnityEngine;

public class MerchantInfo : MonoBehaviour
{
    public Inventory merchantInventory;
    
    public MerchantRequeriment myRequeriment;

    public enum MerchantRequeriment
    {
        Anything,
        Catalyst_Ingredients,
        Item_Materials
    };

    public MerchantCharacter myMCharacter;

    public enum MerchantCharacter
    {
        Rory,
        VS,
        Promaquina,
        Accesories,
        Catalysts
    };

    public Sprite MerchantIcon;

    public void Start()
    {
        if (myMCharacter == MerchantCharacter.VS)
        {
            merchantInventory = ArtisticVariablesController.current.gameObject.GetComponent<Inventory>();
        }
    }

}

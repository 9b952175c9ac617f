// Promaquina brought to a rest node to trade (Characters/PromaquinaComeCommerce); she leaves when the trading ends.
using UnityEngine;

public class PromaquinaComeCommerce : MonoBehaviour
{
    public void EndTrading()
    {
        Destroy(gameObject);
    }
}

// Objeto recogible del mundo: el item que da, cuyo nombre muestra el FadeMessage hijo.
using UnityEngine;

public class CollectableObject : MonoBehaviour
{
    public ItemData item;
}

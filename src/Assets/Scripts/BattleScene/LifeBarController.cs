// Boss life bar shown over the board: fills its Image with lifeNow / lifeMax (set by CharacterController.initUI / UpdateUI).
using UnityEngine.UI;
using UnityEngine;

public class LifeBarController : MonoBehaviour {

    public float lifeNow;
    public float lifeMax;
    Image thisBar;

    void Start () {
        thisBar = GetComponent<Image>();
    }

    void Update () {
        thisBar.fillAmount = lifeNow / lifeMax;
    }
}

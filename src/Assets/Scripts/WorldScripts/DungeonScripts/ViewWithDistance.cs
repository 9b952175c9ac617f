using UnityEngine;

public class ViewWithDistance : MonoBehaviour
{
  public float minDistance;
  public Transform player;
  public Transform target;
  public SpriteRenderer sprite0;
  public SpriteRenderer sprite1;
  public SpriteRenderer sprite2;
  // Start is called before the first frame update
  void Start()
  {
    // Each sprite keeps its RGB with alpha 0, and nothing in this class raises it.
    sprite0.color = new Color(sprite0.color.r, sprite0.color.g, sprite0.color.b, 0);
    sprite1.color = new Color(sprite1.color.r, sprite1.color.g, sprite1.color.b, 0);
    sprite2.color = new Color(sprite2.color.r, sprite2.color.g, sprite2.color.b, 0);
    // Overrides any inspector value with the object tagged Player.
    player = GameObject.FindWithTag("Player").transform;
  }

  // Update is called once per frame
  void Update()
  {
  }
}

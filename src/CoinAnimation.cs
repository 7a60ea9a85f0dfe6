/*
 * Animates a coin that gets a physics push away from an explosion point, waits briefly, then moves
 * toward a target, plays a random collect sound and deactivates. Start hides it, and each later
 * enable restarts the push and delay, while disabling snaps it back to its starting local
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAnimation : MonoBehaviour
{
    private Vector3 target;
    private float maxSpeed = 8;
    private float minSpeed = 4;
    private float speed;

    private Rigidbody2D rigidbody;
    public Transform explosPos;
    private Vector3 originalPosition;
    public  Vector3 Target { set { target = value; } }
    private Vector3 forceVector;
    private float pushForce = 200;
    private float timer;
    private float timerToMove = 0.5f;

    public Image image;
    private RectTransform rect;
    private void Awake()
    {
        originalPosition = transform.localPosition;
        rigidbody = GetComponent<Rigidbody2D>();
        image = GetComponent<Image>();
        rect = GetComponent<RectTransform>();

        // The push direction is fixed once, from where the coin and explosPos stand at Awake.
        forceVector = (transform.position - explosPos.position).normalized * pushForce;
    }

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // During this 0.5 seconds only the physics impulse moves the coin; MoveTowards starts when
        // timer reaches zero.
        timer = timerToMove;
        AddForce();
    }

    private void OnDisable()
    {
        transform.localPosition = originalPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
            timer -= Time.deltaTime;
        else
            transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * speed);

        // Only height is compared, so collection triggers within 0.1 below target.y even if x
        // differs, including during the push phase.
        if (transform.position.y >= target.y - 0.1f)
        {
            int r = Random.Range(0, AudioManager.instance.coinCollects.Length);
            AudioManager.instance.PlayCoinCollectSFX(AudioManager.instance.coinCollects[r]);
            gameObject.SetActive(false);
        }
    }

    void AddForce()
    {
        // Each enable picks a new move speed between 4 and 8 units per second.
        speed = Random.Range(minSpeed, maxSpeed);
        rigidbody.AddForce(forceVector);
    }
}

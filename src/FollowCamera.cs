/*
 * Moves the camera right only, following the target's x up to limitXPos, and publishes screen
 * measurements and a progress fraction through static fields. Start converts screen edges to world
 * positions once, places the left, right and death colliders there, and writes
 * GameController.screenSize and screenDownY, which other scripts compare positions against.
 */
using UnityEngine;
using DG.Tweening;

public class FollowCamera : MonoBehaviour
{
    public static float limitXPos;
    public static bool isLock;
    public Transform target;
    public Transform sideCollider;
    public Transform rightSideCollider;
    public Transform deathCollider;
    private Vector3 sidePos;
    private Vector3 rightSidePos;
    private Vector3 deathPos;
    private Vector3 pos;
    public static float sliderMapPercent;

    private void Start()
    {
        sidePos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * .5f,
            transform.position.z));

        rightSidePos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * .5f,
            transform.position.z));
        deathPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * .5f, 0,
            transform.position.z));
        sideCollider.position = new Vector3(sidePos.x, sideCollider.position.y, sideCollider.position.z);
        rightSideCollider.position = new Vector3(rightSidePos.x, rightSideCollider.position.y,
            rightSideCollider.position.z);
        deathCollider.position = new Vector3(deathCollider.position.x, sidePos.y - 3, deathCollider.position.z);
        // This is twice the absolute left-edge x and bottom y, which equals the view size when the
        // camera starts centred on the world origin.
        GameController.screenSize = new Vector2(Mathf.Abs(sidePos.x) * 2, Mathf.Abs(deathPos.y) * 2);
        // This is the world y of the screen's vertical middle at startup, because sidePos was
        // taken at half the screen height.
        GameController.screenDownY = sidePos.y;
    }

    private void Update()
    {
    }

    private void LateUpdate()
    {
        // While isLock is set, neither the position nor sliderMapPercent changes.
        if (isLock)
        {
            return;
        }

        if (transform.position.x < target.position.x)
        {
            pos.x = target.position.x;
            pos.y = transform.position.y;
            pos.z = transform.position.z;
            
            pos.x = Mathf.Clamp(pos.x, float.MinValue, limitXPos);
            transform.position = pos;
        }

        // This is the fraction of the way from FirstInitPos.x to limitXPos. For example, start 0,
        // limit 100 and camera x 25 give 0.25.
        sliderMapPercent = (transform.position.x - GameController.Instance.FirstInitPos.x) /
                           (limitXPos - GameController.Instance.FirstInitPos.x);
    }
}

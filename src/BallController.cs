using UnityEngine;

/// <summary>
/// 小球
/// </summary>
public class BallController : MonoBehaviour
{
    private const float initBallMoveSpeed = 5;
    private Rigidbody2D r2d;
    private float ballMoveSpeed = initBallMoveSpeed;

    private Rigidbody2D R2D {
        get {
            if (r2d == null) {
                r2d = GetComponent<Rigidbody2D> ();
            }
            return r2d;
        }
    }

    public float BallMoveSpeed {
        get {
            return ballMoveSpeed;
        }

        set {
            ballMoveSpeed = value;
            ballMoveSpeed = Mathf.Clamp (ballMoveSpeed, 3f, 10f);
        }
    }

    private void FixedUpdate () {
        //保持小球速度
        R2D.velocity = R2D.velocity.normalized * BallMoveSpeed;
    }

    private void Update () {
        //小球掉出屏幕，减少生命
        if (transform.localPosition.y < -1000) {
            GameController.Instance.CurrentLife--;
            GameController.Instance.SetLifeText ();
            CompleteInitBall (false);
            GameController.Instance.GameOver ();
        }
    }

    private void OnCollisionEnter2D (Collision2D col) {
        if (col.gameObject.tag == "Brick") {
            GameController.Instance.PlayBrickAudioClip ();
            GameController.Instance.BrickBuckle (col);
            GameController.Instance.GameOver ();
        } else {
            GameController.Instance.PlayBallAudioClip ();
        }
    }

    /// <summary>
    /// 小球复原
    /// </summary>
    /// <param name="isPause">是否静止</param>
    public void CompleteInitBall (bool isPause) {
        BallMoveSpeed = initBallMoveSpeed;
        transform.localPosition = new Vector3 (0, -650, 0);
        R2D.velocity = isPause ? Vector2.zero : new Vector2 (1, 1).normalized * BallMoveSpeed;
    }
}

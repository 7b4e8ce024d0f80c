// Stands in for Unity's scene loading, frame loop and 2D physics (UnityEngine.SceneManagement).
// The API is the stand-in's own: the player loads a hierarchy it built and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene loaded before is destroyed; the new hierarchy goes live and gets Awake.
        public static void LoadScene(GameObject root) {
            foreach (GameObject g in GameObject.Live.Where(g => g.transform.parent == null).ToList()) {
                g.Kill();
            }
            root.GoLive();
        }

        public static void Frame() {
            SendAll("FixedUpdate");
            PhysicsStep();
            SendAll("Update");
        }

        // Each live, active component gets Start before any other message of its own.
        private static void SendAll(string message) {
            foreach (Component component in GameObject.Live.ToList().SelectMany(g => g.components.ToList())) {
                if (component.destroyed || !component.gameObject.activeInHierarchy) {
                    continue;
                }
                if (!component.started) {
                    component.started = true;
                    component.Send("Start");
                }
                component.Send(message);
            }
        }

        // Bodies move; one moving into a box is pushed out along the shorter overlap and bounces.
        private static void PhysicsStep() {
            List<GameObject> live = GameObject.Live.Where(g => g.activeInHierarchy).ToList();
            List<BoxCollider2D> boxes = live.Select(g => g.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();
            foreach (Rigidbody2D body in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null)) {
                body.transform.Translate(body.velocity * Time.fixedDeltaTime);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                foreach (BoxCollider2D other in boxes) {
                    if (body.destroyed || other.destroyed || other == box) {
                        continue;
                    }
                    Vector3 a = body.transform.position, b = other.transform.position;
                    Vector3 sa = Vector3.Scale(box.transform.lossyScale, box.size), sb = Vector3.Scale(other.transform.lossyScale, other.size);
                    float overlapX = (sa.x + sb.x) / 2 - Math.Abs(a.x - b.x), overlapY = (sa.y + sb.y) / 2 - Math.Abs(a.y - b.y);
                    if (overlapX <= 0 || overlapY <= 0) {
                        continue;
                    }
                    if (box.isTrigger || other.isTrigger) {
                        body.gameObject.SendAll("OnTriggerEnter2D", other);
                        other.gameObject.SendAll("OnTriggerEnter2D", box);
                        continue;
                    }
                    bool alongX = overlapX < overlapY;
                    float towards = alongX ? Math.Sign(b.x - a.x) : Math.Sign(b.y - a.y);
                    if ((alongX ? body.velocity.x : body.velocity.y) * towards <= 0) {
                        continue;
                    }
                    body.transform.Translate(alongX ? new Vector2(-towards * overlapX, 0) : new Vector2(0, -towards * overlapY));
                    Rigidbody2D otherBody = other.GetComponent<Rigidbody2D>();
                    body.velocity = (alongX ? new Vector2(-body.velocity.x, body.velocity.y) : new Vector2(body.velocity.x, -body.velocity.y))
                        + (otherBody == null ? Vector2.zero : otherBody.velocity);
                    body.gameObject.SendAll("OnCollisionEnter2D", new Collision2D(other.gameObject));
                    other.gameObject.SendAll("OnCollisionEnter2D", new Collision2D(body.gameObject));
                }
            }
        }
    }
}

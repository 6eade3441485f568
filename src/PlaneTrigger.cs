/*
 * Routes the plane's trigger contacts by collider name to PlaneController while Gaming, and calls
 * AudioManager.PlayThrough for any contact during Ending.
 */
using UnityEngine;

namespace Weltavex {

    public class PlaneTrigger : MonoBehaviour {


        private void OnTriggerEnter(Collider collision) {
            switch (GameManager.CurrStatus) {
                case GameManager.GameStatusEnum.Gaming:

                    if (collision.name.Equals("Channel")) {
                        PlaneCollision pc = collision.GetComponentInParent<PlaneCollision> ();


                        // A channel counts as a pass, and its PlaneCollision decides whether the
                        // burst effect shows.
                        PlaneController.PassThrough (pc.showThroughFX);

                        CollisionSpawner.Instance.RefreshCurrCollision ();

                    } else if (collision.name.Equals("Wall")) {
                        PlaneController.Collision (true);
                    } else {                       
                        // Any other collider is an obstacle part whose grandparent holds the
                        // PlaneCollision giving the code passed as collisionIndex.
                        PlaneController.Collision (false, collision.transform.parent.parent.gameObject.GetComponent<PlaneCollision>().codeName);
                    }


                    break;
                case GameManager.GameStatusEnum.Ending:
                    AudioManager.PlayThrough();
                    break;
            }

        }


    }
}

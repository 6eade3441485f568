/*
 * While the game status equals followStatus, keeps this object's x and y and moves its z to the
 * plane's each frame.
 */
using UnityEngine;

namespace Weltavex
{
    public class FollowByGameStatus : MonoBehaviour
    {
        public GameManager.GameStatusEnum followStatus;

        private void Update()
        {
            if (GameManager.CurrStatus == followStatus)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, PlaneController.Instance.transform.position.z);
            }
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace MeepMorpMaster
{
    /// <summary>
    /// Peridot's basket (a child of the player): catches the good junk and stacks it.
    /// A full basket, or one emptied by tapping it, becomes a meep morp.
    /// A bad object in the basket knocks the stack out.
    /// </summary>
    public class BasketScript : MonoBehaviour
    {
        // How many objects fill the basket
        public int maxCapacity = 5;
        // Local height the first object stands on
        public float bottomHeight = 0f;
        // How long the finished meep morp flashes before it flies away
        public float hangTime = 1f;

        List<FallingObject> objects = new List<FallingObject>();
        /// <summary>
        /// Local y of the top of the stack; the next object stands on it.
        /// </summary>
        float stackHeight;

        PlayerInput playerInput;
        PlayerScore playerScore;

        void Start()
        {
            playerInput = GetComponentInParent<PlayerInput>();
            playerScore = GetComponentInParent<PlayerScore>();
            stackHeight = bottomHeight;
        }

        // The number of objects in the basket
        public int GetCapacity()
        {
            return objects.Count;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            FallingObject obj = other.GetComponent<FallingObject>();
            // Collected objects have already been handled, so repeated triggers are ignored.
            if (obj == null || obj.IsCollected())
                return;

            // Every fresh object gets OnHitBasket. Power-ups are collected without joining the
            // stack.
            obj.OnHitBasket(this);
            if (obj is PowerUp)
            {
                obj.Collected();
            }
            else if (obj.tag == "Good")
            {
                Catch(obj);
            }
            else if (obj.tag == "Bad")
            {
                Spill();
            }
        }

        // Called from the touchController when the basket is tapped
        public void OnTouchBegan(InputController.TouchInfo info)
        {
            // A tap while paused or with an empty basket does nothing.
            if (!GameManager.instance.IsPaused() && objects.Count > 0)
            {
                MakeMeep();
            }
        }

        void Catch(FallingObject obj)
        {
            obj.Collected();
            obj.stopMoving = true;
            obj.transform.SetParent(transform);
            obj.transform.localRotation = Quaternion.identity;
            // With stackHeight 0, bottom offset 20 and top offset 30, the object sits at y 20 and
            // the next one stands on 50.
            obj.transform.localPosition = new Vector3(0, stackHeight + obj.GetBottomOffset(), 0);
            stackHeight += obj.GetBottomOffset() + obj.GetTopOffset();
            objects.Add(obj);

            if (objects.Count >= maxCapacity)
            {
                MakeMeep();
            }
        }

        void MakeMeep()
        {
            // Counted before Clear because it drives the score and which line plays.
            int count = objects.Count;
            foreach (FallingObject obj in objects)
            {
                // Unparented so the meep morp stays put while the player moves.
                obj.transform.SetParent(null);
                obj.StartCoroutine(obj.FlashOut(hangTime));
            }
            objects.Clear();
            stackHeight = bottomHeight;

            playerScore.AddScore(count);
            playerInput.PlayGetAnimation();
            if (count >= maxCapacity)
                playerInput.PlayExcitedLine();
            else
                playerInput.PlayNeutralLine();
        }

        void Spill()
        {
            // An empty basket spills nothing and plays no hurt animation.
            if (objects.Count == 0)
                return;

            foreach (FallingObject obj in objects)
            {
                obj.transform.SetParent(null);
                ObjectPool.RemoveObject(obj.gameObject);
            }
            objects.Clear();
            stackHeight = bottomHeight;
            playerInput.PlayHurtAnimation();
        }
    }
}

/*
 * An obstacle that scrolls with the map. A boosting player smashes it into an explosion; otherwise
 * the player is hurt and the rock stays. It picks a random sprite with a matching polygon
 * collider. While the player boosts, it pulses a blue flash through its material's shader
 * properties.
 */
using GAF.Core;
using UnityEngine;

namespace ClusterBuster
{
    public class Rock : Entity
    {
        public GameObject sparkParticle;
        public GameObject explosionPrefab;

        [SerializeField]
        private AudioClip onHitClip;

        private Color blueColor = new Color(81 / 255.0f, 81 / 255.0f, 1.0f);
        private bool flashBlue = false;
        private float blueTime = 0.0f;

        private Material mat;

        private void Awake()
        {
            // Reading material gives this renderer its own material copy, so flash settings stay
            // per rock.
            mat = GetComponent<SpriteRenderer>().material;

            mat.SetColor("_FlashColor", blueColor);
            mat.SetFloat("_FlashAmount", 0.0f);
        }

        public override void OnPlayerCollision(GameObject player)
        {
            SoundManager.PlaySFXSound(onHitClip);
            if (player.GetComponent<PlayerInput>().IsBoosting())
            {
                // Smashing a rock plays the hit sound but adds no score, unlike an enemy kill.
                ObjectPool.SpawnGameObject(explosionPrefab, transform.position);
                ObjectPool.RemoveObject(gameObject);
            }
            else
            {
                player.GetComponent<PlayerInput>().OnHitRock();

                player.GetComponent<PlayerHealth>().TakeDamage(1);
            }
        }

        protected override void SetRandomGraphic()
        {
            if (spriteArray.Length > 0)
            {
                var index = Random.Range(0, spriteArray.Length);
                GetComponent<SpriteRenderer>().sprite = spriteArray[index];

                PolygonCollider2D[] cols = GetComponents<PolygonCollider2D>();
                for (int i = 0; i < cols.Length; i++)
                {
                    // Collider i belongs to sprite i, so both arrays must be in the same order.
                    // Every other collider is disabled.
                    cols[i].enabled = i == index ? true : false;
                }
            }
        }


        public void FlashBlue(bool enabled)
        {
            flashBlue = enabled;
            // The flash is reset to zero whether it is switched on or off. Update then sets the
            // pulsing amount while flashing is on.
            if(mat)
                mat.SetFloat("_FlashAmount", 0.0f);
        }


        protected override void Update()
        {
            base.Update();

            if (flashBlue)
            {
                blueTime = GameManager.instance.playerInput.GetBlueTime();

                // Pulses between 0 and 0.15, a weaker range than the 0.4 used for Enemy tints.
                float flashAmount = 0.15f * Mathf.Abs(Mathf.Sin(blueTime / 4.0f));


                if (GameManager.instance.playerInput.IsBoosting() == false)
                {
                    FlashBlue(false);
                    flashAmount = 0.0f;
                }

                // Once boosting ends, zero is written here, which clears the flash before it
                // switches off.
                mat.SetFloat("_FlashAmount", flashAmount);
            }
            else
            {
                if (GameManager.instance.playerInput.IsBoosting())
                {
                    FlashBlue(true);
                }
            }
        }
    }
}

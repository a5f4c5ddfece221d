/*
 * Runs one pooled opponent for sword training. When enabled it waits off screen to the right of
 * the map, and Enter fades it in at its fixed start position. TakeDamage and Attack drive its
 * animations, sounds and tweens. Hit points are set per spawn through SetHP and read back as a
 * fraction for the health bar. At zero hp a timed death fade runs and the object goes back to
 * ObjectPool, while an attack dashes at the player and applies damage through the player's
 * TakeDamage once the dash ends.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace SwordTraining
{
    public class Enemy : MonoBehaviour
    {
        private int startHp;
        private int hp;
        /// <summary>
        /// Fixed on-screen spot used by Enter and as the return point after each attack.
        /// </summary>
        private Vector3 startPos = new Vector3(540, -70, 0);

        private PlayerController player;
        private TMP_Text damageText;

        public AudioClip attackSound;
        public AudioClip blockSound;
        public AudioClip damageSound;

        private AnimationLayer animationLayer;

        void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetDefaultAnimation("pearl_idle");
        }

        /// <summary>
        /// Takes the enemy out of object pool.
        /// Moves it far enough outside screen.
        /// </summary>
        void OnEnable()
        {
            // On the first enable OnEnable runs before Start, so the layer is not fetched yet and
            // Start is called here instead.
            if (animationLayer)
                animationLayer.Play("pearl_idle", true, true);
            else
                Start();

            // Parks the enemy 200 units past the right edge of the map until Enter moves it in.
            transform.position = new Vector2(GameManager.instance.GetMapSize().max.x + 200, startPos.y);

        }

        /// <summary>
        /// Sets enemy hp.
        /// </summary>
        /// <param name="hp">New hp.</param>
        public void SetHP(int hp)
        {
            startHp = hp;
            this.hp = hp;
        }

        public void SetDamageText(TMP_Text text)
        {
            damageText = text;
        }

        // Returns percent hp left
        public float GetPercentHP()
        {
            // Negative hp counts as zero: hp -50 of 800 gives 0, and hp 600 of 800 gives 0.75.
            return (float)Mathf.Max(0, hp) / (float)startHp;
        }

        /// <summary>
        /// Fades the enemy in at its start position.
        /// </summary>
        public IEnumerator Enter()
        {
            transform.position = startPos;
            Color tempColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            animationLayer.GetBakedMovieClip().setColorAndOffset(tempColor, Vector4.zero);
            // Alpha rises by the frame's deltaTime, so the fade takes about one second of game
            // time.
            while (tempColor.a < 1.0f)
            {
                tempColor.a = Mathf.Min(1.0f, tempColor.a += 1.0f * GameManager.instance.deltaTime);
                animationLayer.GetBakedMovieClip().setColorAndOffset(tempColor, Vector4.zero);
                yield return null;
            }
        }

        /// <summary>
        /// Enemy takes damage
        /// </summary>
        public void TakeDamage(int damage)
        {
            // The text shows for every hit, the killing one included.
            ShowDamageText(damage);
            hp -= damage;

            if (hp <= 0)
                StartCoroutine(Die());
            else
            {
                // For a surviving enemy, positive damage plays the hurt animation and sound. Zero
                // damage counts as a block and only plays the block sound.
                if (damage > 0)
                {
                    animationLayer.Play("pearl_damage", false, true);
                    SoundManager.PlaySFXSound(damageSound);
                }
                else
                {
                    SoundManager.PlaySFXSound(blockSound);
                }
            }
        }

        /// <summary>
        /// Shows how much damage was taken by enemy.
        /// </summary>
        /// <param name="damage">How much damage.</param>
        public void ShowDamageText(int damage)
        {
            damageText.gameObject.SetActive(true);
            damageText.gameObject.GetComponent<CanvasGroup>().alpha = 1;

            // Zero reads "BLOCK" and anything else reads "-N", so 120 shows "-120".
            if (damage == 0)
                damageText.text = "BLOCK";
            else
                damageText.text = "-" + damage.ToString();

            // The text starts 150 right of and 300 above the enemy, then drifts up 150 units while
            // fading out over 1.5 seconds.
            damageText.transform.position = this.transform.position + new Vector3(150, 300);
            LeanTween.move(damageText.gameObject, damageText.transform.position + new Vector3(0, 150), 1.5f);
            LeanTween.alphaCanvas(damageText.gameObject.GetComponent<CanvasGroup>(), 0, 1.5f);
        }

        private IEnumerator Die()
        {
            animationLayer.Play("pearl_death", true, true);
            SoundManager.PlaySFXSound(damageSound);


            float loopTime = 0;
            Color tempColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            animationLayer.GetBakedMovieClip().setColorAndOffset(tempColor, Vector4.zero);
            // The death runs three seconds of game time. The body stays fully visible for the
            // first two, then alpha drops by deltaTime each frame during the last second.
            while (loopTime < 3.0f)
            {
                loopTime += GameManager.instance.deltaTime;

                if (loopTime > 2.0f)
                {
                    tempColor.a = Mathf.Max(0.0f, tempColor.a -= 1.0f * GameManager.instance.deltaTime);
                    animationLayer.GetBakedMovieClip().setColorAndOffset(tempColor, Vector4.zero);
                }
                
                yield return null;
            }

            // The enemy goes back to the pool and is detached from the controller; SpawnEnemy
            // reparents it on its next use.
            ObjectPool.RemoveObject(gameObject);
            transform.SetParent(null);
        }

        /// <summary>
        /// Enemy attacks the player by going towards the player.
        /// </summary>
        /// <param name="player">Player to be attacked</param>
        /// <param name="doDamage">If the player won't block the attack.</param>
        /// <param name="damage">How much damage the player will take.</param>
        public void Attack(PlayerController player, bool doDamage, int damage, bool critical)
        {
            // The dash target is 250 units right of the player and 5 units lower in z.
            Vector3 targetPos = player.transform.position + new Vector3(250, 0, -5);
            // The player is stored for AttackTweenOver, which runs after the dash.
            this.player = player;

            if (critical)
                animationLayer.Play("pearl_crit", false, true);
            else
                animationLayer.Play("pearl_attack", false, true);

            SoundManager.PlaySFXSound(attackSound);

            // Critical hits double the damage passed to the player, so 30 becomes 60.
            if (critical)
                damage *= 2;

            GetComponentInChildren<GafAfterImage>().StartSpawning();
            // The 0.6-second dash ends in tweenOver, which stops the afterimages and moves back to
            // startPos over 0.4 seconds. A separate 0.6-second delayed call delivers the boxed
            // damage to the player as the dash arrives.
            LeanTween.move(this.gameObject, targetPos, 0.6f).setEase(LeanTweenType.linear).setOnComplete(tweenOver);

            LeanTween.delayedCall(0.6f, AttackTweenOver).setOnCompleteParam(damage);
        }

        private void tweenOver()
        {
            GetComponentInChildren<GafAfterImage>().StopSpawning();
            LeanTween.move(this.gameObject, startPos, 0.4f).setEase(LeanTweenType.linear);
        }

        private void AttackTweenOver(object damage)
        {
            player.TakeDamage((int) damage);
        }

        public void Block(bool successFullBlock)
        {
            if (successFullBlock)
            {
                // Only a successful block plays the animation, delayed 0.8 seconds; a failed block
                // leaves the current animation alone.
                animationLayer.DelayedPlay("pearl_block", 0.8f, false);
            }
        }
    }
}

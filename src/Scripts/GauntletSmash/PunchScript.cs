/*
 * Resolves a dash punch at the target point set by PlayerInput. Punch finds living enemies tagged
 * "Bad" inside the scaled circle collider radius at that point, damages them, scores the ones that
 * die and passes the score to PlayerScore. Hitting two or more starts ComboKill, which slows time
 * through GameManager and sways the camera for two seconds. IsThisEnemyGettingKilled tests the
 * same circle, so PlayerInput can tell whether an enemy touching the player is about to be
 * punched.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace GauntletSmash
{
    public class PunchScript : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] punchClips = null;
        [SerializeField]
        private AudioClip poundClip = null;
        public PlayerScore playerScore;
        /// <summary>
        /// A far-off x, so the punch circle covers nothing until SetTarget runs.
        /// </summary>
        private float targetPosition = 1000000.0f;
        private SpriteRenderer sprite;
        private SpriteRenderer childSprite;
        private int bonus;
        private bool doubleDamage = false;

        // Use this for initialization
        private void Start()
        {
            sprite = GetComponent<SpriteRenderer>();
            childSprite = GetComponentInChildren<SpriteRenderer>();
        }

        public void SetTarget(float targetX)
        {
            targetPosition = targetX;
        }

        public void SetDamageBonus(int bonus)
        {
            this.bonus = bonus;
        }

        /// <summary>
        /// Only x is scaled, and Punch multiplies the collider radius by it.
        /// </summary>
        public void IncreasePunchRadius(float scale)
        {
            transform.localScale = new Vector2(scale, 1.0f);
        }

        public void SetDoubleDamage()
        {
            doubleDamage = true;
        }

        private IEnumerator ComboKill(float targetPosition)
        {
			float totalTime = 2.0f;
			float timeLeft = totalTime;
			float startCamSize = 768;
			Camera cam = Camera.main.GetComponent<Camera>();
			Canvas canvas = FindObjectOfType<Canvas>();
			// World space lets the canvas follow the camera moves; the canvas goes back to
			// screen-space camera at the end.
			canvas.renderMode = RenderMode.WorldSpace;
			float clampedTargetPos = targetPosition;
			clampedTargetPos = Mathf.Clamp(targetPosition,GameManager.instance.GetMapSize().min.x+cam.pixelWidth,GameManager.instance.GetMapSize().max.x+cam.pixelWidth);
			while (timeLeft > 0.0f)
			{
				// Rises from 0 to 1 over the two seconds.
				float currentTimeScale = (1.0f - ((timeLeft / totalTime) * 1.0f));
				// SetTimeScale is called only when the value rounds to a whole tenth (such as
				// 0.3), so slow motion steps in tenths.
				if(Mathf.Round(currentTimeScale*100)/10%1 == 0 && GameManager.instance.deltaTime != currentTimeScale)
				{
					GameManager.instance.SetTimeScale(currentTimeScale);
				}
				clampedTargetPos = Mathf.Clamp(targetPosition,-200,200);
				// The sine peaks halfway. At 1 s the size is 768 - 50 = 718, and the camera shifts
				// by a quarter of the target clamped to ±200, so at most 50 units.
				cam.orthographicSize = startCamSize-Mathf.Sin(Mathf.PI*(1.0f-(timeLeft/totalTime)))*50.0f;
				cam.transform.position = new Vector3(Mathf.Sin(Mathf.PI*(1.0f-(timeLeft/totalTime)))*clampedTargetPos*0.25f,0,-10);
				// Uses Time.deltaTime, not the manager's scaled time, so the slow motion does not
				// stretch the two seconds.
				timeLeft -= Time.deltaTime;
				yield return null;
			}
			GameManager.instance.timeScale = 1.0f;
			GameManager.instance.SetTimeScale(1.0f);
			Canvas.ForceUpdateCanvases();
			cam.transform.position = new Vector3(0,0,-10);
			cam.orthographicSize = startCamSize;
			// The canvas switches back only after the reset camera has rendered a frame.
			yield return new WaitForEndOfFrame();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			Canvas.ForceUpdateCanvases();
        }

        public void Punch()
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(targetPosition, transform.position.y), GetComponent<CircleCollider2D>().radius * transform.localScale.x);
            // Already-dead enemies are excluded, so they neither count toward a combo nor block
            // the early return.
            Collider2D[] enemies = colliders.Where(c => c.tag == "Bad" && !c.GetComponent<Enemy>().IsDead()).ToArray();
            
            if (enemies.Length == 0)
            {
                return;
            }
            if (enemies.Length >= 2)
            {
                StartCoroutine(ComboKill(targetPosition));
                SoundManager.PlaySFXSound(poundClip);
            }
            else
            {
                SoundManager.PlaySFXSound(punchClips[UnityEngine.Random.Range(0, punchClips.Length)]);
            }
            int deadEnemies = 0;
            float avgX = 0;
            int totalScore = 0;
            foreach (Collider2D enemy in enemies)
            {
                Enemy enemyClass = enemy.GetComponent<Enemy>();
                if (!enemyClass.IsDead())
                {
                    enemy.GetComponent<Enemy>().TakeDamage(doubleDamage ? 2 : 1, 0.05f);
                    // Only enemies this hit killed count toward the score and the average x.
                    if (enemyClass.IsDead())
                    {
                        deadEnemies++;
                        avgX += enemyClass.transform.position.x;
                        totalScore += CalculateScore(enemy.gameObject);
                    }
                }
            }
            avgX /= deadEnemies;
            // A combo's score text appears 0.5 s later, above the average x of the killed enemies.
            if (deadEnemies > 1)
            {
                LeanTween.delayedCall(0.5f, () =>
                {
                    playerScore.AddScore(totalScore,new Vector3(avgX,enemies[0].transform.position.y+100.0f),deadEnemies);
                });
            }
            else if (deadEnemies == 1)
            {
				playerScore.AddScore(totalScore,new Vector3(avgX,enemies[0].transform.position.y+100),deadEnemies);
            }
            sprite.color = new UnityEngine.Color(1, 1, 1, 1);
            LeanTween.alpha(gameObject, 0, 0.5f);
            Camera.main.GetComponent<ScreenShake>().StartShake(2 * Random.insideUnitCircle, 1.0f);
            // Moves the target far away so later checks find nothing until the next SetTarget.
            targetPosition = 100000;
        }

        public bool IsThisEnemyGettingKilled(GameObject enemy)
        {
			// While the player is invincible this answers false.
			if(GameManager.instance.player.GetComponent<PlayerHealth>().IsInvincible())
				return false;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(targetPosition, transform.position.y), GetComponent<CircleCollider2D>().radius * transform.localScale.x);
            foreach (Collider2D c in colliders)
            {
                if (c.gameObject == enemy)
                    return true;
            }
            return false;
        }

        private int CalculateScore(GameObject enemy)
        {
            // The enemy's centre is its x plus the collider offset, scaled by its facing.
            float enemyPosition = enemy.transform.position.x+(enemy.GetComponent<Collider2D>().offset.x*enemy.transform.localScale.x);
            // Scores the full 200 at the centre, falling linearly to a floor of 10, then adds
            // bonus. With a box 200 wide and the enemy 50 units off centre, 200 - 200 × 50 / 100 =
            // 100.
            return (int)Mathf.Max(10.0f, 200.0f - (200.0f * Mathf.Abs(targetPosition - enemyPosition) / (0.5f * enemy.GetComponent<BoxCollider2D>().size.x))) + bonus;
        }
    }
}

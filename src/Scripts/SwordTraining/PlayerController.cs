/*
 * Drives the player in a draw-to-fight loop. A touch that begins inside the current target shape
 * starts a stroke, and moving touches add points to a line renderer. Releasing the touch hands the
 * points to the attached Shape and asks ShapeController to score them, while a stroke that strays
 * outside the shape is scored at once as an empty drawing. Outgoing damage builds up in
 * totalDamage through AddDamage and Attack, is dealt to the enemy 0.8 seconds after Attack, and is
 * then reset. Incoming hits go through TakeDamage, which shows floating text, plays feedback and
 * passes the amount on to PlayerHealth.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

namespace SwordTraining
{
    public class PlayerController : InputController
    {
        [SerializeField]
        private AudioClip[] actionLines;

        /// <summary>
        /// Picks a random voice clip from actionLines; used after successful blocks and after
        /// attacks.
        /// </summary>
        public void PlayActionLine()
        {
            SoundManager.PlaySFXSound(actionLines.SelectRandom(),1,null,.33f);
        }
        [SerializeField]
        public TMP_Text damageText;
        public ShapeController shapeController;
        public LineRenderer line;
        public ParticleSystem drawParticles;
        public AudioClip attackSound;
        public AudioClip blockSound;
        public AudioClip damageSound;
        public AudioClip drawSound;
        private AudioSource drawingSoundSource;
        private List<Vector2> positions = new List<Vector2>();
        /// <summary>
        /// Minimum spacing between recorded stroke points, in the same units as touch positions;
        /// closer samples are dropped so the stroke does not fill with near-duplicate points.
        /// </summary>
        private int minLength = 10;
        private Shape shape;
        private Vector3 startPos;
        private int totalDamage;
        /// <summary>
        /// Added to every non-critical AddDamage hit; AddBonusDamage replaces it rather than
        /// accumulating.
        /// </summary>
        private int bonusDamage;
        private AnimationLayer animationLayer;
        /// <summary>
        /// Start caches components; the Shape on this object is reused to hold each finished
        /// stroke.
        /// </summary>
        void Start()
        {
            shape = GetComponent<Shape>();
            line = GetComponent<LineRenderer>();
            animationLayer = GetComponentInChildren<AnimationLayer>();
            animationLayer.SetDefaultAnimation("idle");
            startPos = transform.position;
            drawParticles.Stop();

        }

        public void AddBonusDamage(int dmg)
        {
            bonusDamage = dmg;
        }

        // When we touch the screen, start drawing
        protected override void OnTouchAnywhereBegan(InputController.TouchInfo info)
  {
            // Strokes may only start inside the enlarged middle copy of the target; while no shape
            // is active IsPointWithinShape returns false, so touches are ignored.
            if (!shapeController.IsPointWithinShape(info.position))
            {
                return;
            }
            // A fresh list is needed because the previous stroke's list was handed to
            // shape.CreateShape by reference.
            positions = new List<Vector2>();
      positions.Add(info.position);
      line.enabled = true;
      line.startColor = new Color(1f, 1f, 1f, 1f);
      line.endColor = line.startColor;
      line.positionCount = positions.Count;
      // Set array of positions to pass.
      line.SetPositions(new Vector3[]{info.position});
            // The source is kept so that Update can stop the draw sound and OnTouchAnywhere can
            // restart it.
            drawingSoundSource = SoundManager.PlaySFXSound(drawSound, 1f, null, 1f);
            drawParticles.Play();
  }

        protected override void OnTouchAnywhere(TouchInfo info)
        {

            // Ignores moves when no stroke is in progress, for example when the touch began
            // outside the shape or the stroke was already cancelled.
            if (!line.enabled || positions.Count == 0)
            {
                return;
            }
            drawParticles.transform.position = info.position;
            // Add current position to positions list and then render
            if (Vector2.Distance(positions.Last(), info.position) > minLength)
            {
                positions.Add(info.position);
                line.positionCount = positions.Count;
                // Every point is re-sent to the renderer with z set to -2.
                line.SetPositions(positions.Select(p => new Vector3(p.x, p.y, -2)).ToArray());
                // Leaving the shape ends the stroke as a failure, because null makes Shape.Compare
                // return 999, which is above CompareDrawnShape's 200 threshold.
                if (!shapeController.IsPointWithinShape(info.position))
                {
                    shapeController.CompareDrawnShape(null);
                    line.enabled = false;
                    positions.Clear();
                }
            }

            // Restarts the draw sound whenever the previous clip has finished, for as long as the
            // finger keeps moving.
            if (!drawingSoundSource.isPlaying)
            {
                drawingSoundSource = SoundManager.PlaySFXSound(drawSound, 1f, null, 1f);
            }
        }

        protected override void OnTouchAnywhereEnded(InputController.TouchInfo info)
    {
            if (!line.enabled)
            {
                return;
            }
            drawParticles.Stop();
            // when we are done drawing the line, create the shape
            shape.CreateShape(positions);
            // Then compare it to the original shape
            shapeController.CompareDrawnShape(shape);
            line.enabled = false;
            // Clear the state
      positions.Clear();
  }

        /// <summary>
        /// Touches are processed only while the game is not paused; once the line is disabled, any
        /// leftover draw sound and the particles are stopped.
        /// </summary>
        private void Update()
        {
            if (GameManager.instance.IsPaused())
            {
                return;
            }
            ProcessTouches();

            if (!line.enabled)
            {
                if (drawingSoundSource != null && drawingSoundSource.isPlaying)
                {
                    drawingSoundSource.Stop();
                    drawParticles.Stop();
                    drawingSoundSource = null;
                }
               
            }
        }

        public void AddDamage(int damage)
        {
            // For example, damage 40 with bonusDamage 25 adds 25 + 40 + 25 = 90, while damage 150
            // adds only 1.
            if (damage > 100)
            {
                totalDamage++;
            }
            else
            {
                totalDamage += 25 + damage + bonusDamage;
            }
        }

        public void TakeDamage(int damage)
        {
            // Zero damage counts as a full block: it shows "BLOCK", plays the block sound and a
            // voice line, and skips the screen shake, the animation and any health loss.
            ShowDamageText(damage);
            if (damage == 0)
            {
                SoundManager.PlaySFXSound(blockSound, 1, null, 1);
                PlayActionLine();
                return;
            }
            Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(2, 2),.5f);
            animationLayer.Play("damage",false,true);
            SoundManager.PlaySFXSound(damageSound, 1, null, 1);

            GetComponent<PlayerHealth>().TakeDamage(damage);
        }

        private void ShowDamageText(int damage)
        {
            damageText.gameObject.SetActive(true);
            damageText.GetComponent<CanvasGroup>().alpha = 1;
            if (damage == 0)
            {
                damageText.text = "BLOCK";
            }
            else
            {
                damageText.text = "-" + damage.ToString();
            }
            // The text is placed 300 units above the player, then rises another 150 units while
            // fading to transparent over 1.5 seconds.
            damageText.transform.position = transform.position + new Vector3(0, 300);
            // Animations
            LeanTween.move(damageText.gameObject, damageText.transform.position + new Vector3(0, 150),1.5f);
            LeanTween.alphaCanvas(damageText.GetComponent<CanvasGroup>() ,0,1.5f);
        }

        public void Attack(Enemy currentEnemy, bool critical)
        {
            var destination = currentEnemy.transform.position - new Vector3(250, 0,-5);
            // The player moves to z -5 for the attack; AttackTweenOver puts it back at z 0 0.3
            // seconds after the hit.
            transform.position = new Vector3(transform.position.x, transform.position.y, -5);
            // The enemy is passed as the completion parameter so that AttackTweenOver, 0.8 seconds
            // later, knows whom to hit with the accumulated damage.
            LeanTween.delayedCall(.8f, AttackTweenOver).setOnCompleteParam(currentEnemy);
            if (critical)
            {
                animationLayer.Play("crit", false, true);
                // A critical adds a flat 50 on top of whatever AddDamage has accumulated.
                totalDamage += 50;
            }
            else
            {
                animationLayer.Play("attack", false, true);
            }
            SoundManager.PlaySFXSound(attackSound, 1, null, 1);
            PlayActionLine();
        }

        private void AttackTweenOver(object currentEnemy)
        {
            // Deal damage
            (currentEnemy as Enemy).TakeDamage(totalDamage);
            // Tween back
            LeanTween.delayedCall(.3f, () => transform.position = new Vector3(transform.position.x, transform.position.y, 0));
            // Resets the total so the next attack starts from zero; the delayed z reset scheduled
            // above runs after this.
            totalDamage = 0;
        }

        public void Block(bool successFullBlock, int enemyIndex)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            if (successFullBlock)
            {
                // The block animation delay depends on the enemy index: 0.6 s by default, 0.4 s
                // for index 1 and 0.5 s for index 2.
                float delay = .6f;
                if (enemyIndex == 1)
                { delay -= .2f; }
                if (enemyIndex == 2)
                { delay -= .1f; }
                animationLayer.DelayedPlay("block", delay, false);
            }
           
        }

        public void DamageAnimation()
        {
            animationLayer.Play("damage", false, true);
        }

        public void WinAnimation()
        {
            animationLayer.Play("win",false,false);
            animationLayer.DelayedPlay("idle", 2, true);
        }

        public void LoseAnimation()
        {
            // For this one costume the lose animation is played under a different animation
            // prefix, and the previous prefix is restored afterwards.
            if (GetComponent<PlayerCostume>().GetCostume() == "overallsconnie")
            {
               string currentPrefix = animationLayer.GetPrefix();
                animationLayer.SetPrefix("connie");
                animationLayer.Play("lose", false, false);
                animationLayer.SetPrefix(currentPrefix);
            }
            else
            {
                animationLayer.Play("lose", false, false);
               
            }
        }
    }
}

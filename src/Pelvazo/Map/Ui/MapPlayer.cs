/*
 * Moves a map token from one stage to another and keeps its character's walk animation in step
 * with the motion. Move places the token on the source stage, focuses the pinch-scaling view
 * there, then starts a coroutine. After a pause, the coroutine hides the character in smoke when
 * the stages' mapChar values differ, tweens the token to the target, and loads the target's
 * character during a second smoke play. It then calls moveEnd with the target. Meanwhile Update
 * compares positions frame to frame while isAnimating is set, to choose the walk state and
 * direction.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Map.Ui
{
	public class MapPlayer : MonoBehaviour
	{
		public MapPlayerSmoke smoke;

		PinchScalingManager psm;
		Vector3 lastFrame;
		Pelvazo.Game.Ui.Entity.Entities.Characters.CharacterBaseUi character;
		bool isAnimating;
		public Action<UiStage> moveEnd;

		void Start()
		{
			SetWalk(false, Pelvazo.Game.Logic.Board.Direction.Down);
		}

		void Update()
		{
			var distance = Vector3.Distance(lastFrame, transform.localPosition);
			// The token counts as walking only while a move runs and it moved at least 0.1 units
			// since the last frame; otherwise it idles facing down.
			if (!isAnimating || distance < 0.1f)
			{
				SetWalk(false, Direction.Down);
			}
			else
			{
				SetWalk(true, GetDirection(lastFrame, transform.localPosition));
			}

			lastFrame = transform.localPosition;
		}

		void SetWalk(bool isWalk, Direction direction)
		{
			// Without a character (its load failed) there is nothing to animate. Only the animator
			// for the given direction stays active; inactive ones are skipped.
			if (character == null)
			{
				return;
			}
			foreach (var key in character.animators.Keys)
			{
				// Activating only the matching animator shows one facing at a time; the rest are
				// hidden and skipped below.
				character.animators[key].gameObject.SetActive(key == direction);

				if (!character.animators[key].isActiveAndEnabled)
				{
					continue;
				}

				character.animators[key].SetBool("Walk", isWalk);
			}
		}

		public void SetCharacter(Pelvazo.Game.Ui.Entity.Entities.Characters.CharacterBaseUi character)
		{
			// The token owns its character, so the previous one is destroyed before a new one, or
			// null, takes its place.
			if (this.character != null)
			{
				Destroy(this.character.gameObject);
			}

			this.character = character;
			if (character != null)
			{
				const float scale = 0.6f;
				// With scale 0.6 the figure sits 75 × 0.6 = 45 units above the token's origin.
				const float y = 75 * scale;

				character.transform.SetParent(transform, false);
				character.transform.SetLocalScale(scale, scale, 1);
				character.transform.SetLocalPositionY(y);
			}
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public void SetPosition(UiStage stage)
		{
			transform.position = stage.transform.position;
			lastFrame = transform.position;
		}

		public void SetPinchScalingManager(PinchScalingManager psm)
		{
			this.psm = psm;
		}

		public void Move(UiStage from, UiStage to, Action<UiStage> moveEnd)
		{
			// A Move issued while another is running replaces that move's callback.
			this.moveEnd = moveEnd;

			SetPosition(from);
			if (psm != null)
			{
				psm.SetFocus(from.gameObject, false, 0.75f);
			}

			StartCoroutine(MoveAnimation(from, to));
		}

		IEnumerator MoveAnimation(UiStage from, UiStage to)
		{
			// This wait matches the 0.75 s focus on the source stage started in Move.
			yield return new WaitForSeconds(0.75f);

			isAnimating = true;

			// The figure is swapped only when the two stages have different mapChar values.
			if (from.mapChar != to.mapChar)
			{
				yield return HideCharacter();
			}

			if (psm != null)
			{
				psm.SetFocus(to.gameObject, true, 0.75f);
			}

			yield return MoveCharacter(to);

			if (from.mapChar != to.mapChar)
			{
				yield return ShowCharacter(to);
			}

			isAnimating = false;

			if (moveEnd != null)
			{
				moveEnd(to);
			}
		}

		IEnumerator HideCharacter()
		{
			if (smoke == null)
			{
				yield break;
			}

			var isComplete = false;
			// The first callback runs at the smoke's hide point, where the smoke is paused; it
			// hides the figure and resumes the smoke. The second callback marks the end.
			smoke.Play(() =>
			{
				if (character != null)
				{
					character.gameObject.SetActive(false);
				}
				smoke.Resume();
			}, () =>
			{
				isComplete = true;
			});

			yield return null;
			while (isComplete == false)
			{
				yield return null;
			}
		}

		IEnumerator MoveCharacter(UiStage to)
		{
			var isComplete = false;
			// The 0.75 s eased tween moves the token while Update, seeing the motion, plays the
			// walk.
			transform.DOLocalMove(to.transform.localPosition, 0.75f, false)
				.SetEase(Ease.OutCubic)
				.OnComplete(() =>
				{
					isComplete = true;
				});

			yield return null;
			while (isComplete == false)
			{
				yield return null;
			}
		}

		IEnumerator ShowCharacter(UiStage to)
		{
			if (smoke == null)
			{
				yield break;
			}

			var isComplete = false;
			smoke.Play(() =>
			{
				// The smoke stays paused until the load callback resumes it, so a load that never
				// calls back stalls the move. A failed load gives null and keeps the old figure.
				MapLoadCharacter.LoadCharacter(to.mapChar, character =>
				{
					if (character != null)
					{
						SetCharacter(character);
					}
					if (this.character != null)
					{
						this.character.gameObject.SetActive(true);
					}
					smoke.Resume();
				});
			}, () =>
			{
				isComplete = true;
			});

			yield return null;
			while (isComplete == false)
			{
				yield return null;
			}

			// This extra 0.75 s pause follows the reveal before the move counts as finished.
			yield return new WaitForSeconds(0.75f);
		}

		public static Direction GetDirection(Vector3 a, Vector3 b)
		{
			// Atan2 yields an angle in (−π, π]. For example, (0,0)→(1,1) gives π/4, which is Up,
			// and (0,0)→(0,−1) gives −π/2, which is Down below.
			var angle = Mathf.Atan2(b.y - a.y, b.x - a.x);
			if ((0 <= angle) && (angle < (Mathf.PI / 4)))
			{
				return Direction.Right;
			}
			else if (((Mathf.PI / 4) <= angle) && (angle < (3 * Mathf.PI / 4)))
			{
				return Direction.Up;
			}
			else if (((3 * Mathf.PI / 4) <= angle) && (angle < (Mathf.PI)))
			{
				return Direction.Left;
			}
			else if (0 <= -angle && -angle < (Mathf.PI / 4))
			{
				return Direction.Right;
			}
			else if (((Mathf.PI / 4) <= -angle) && (-angle < (3 * Mathf.PI / 4)))
			{
				return Direction.Down;
			}
			else if (((3 * Mathf.PI / 4) <= -angle) && (-angle < (Mathf.PI)))
			{
				return Direction.Left;
			}

			return Direction.Left;
		}
	}
}

/*
 * Shows story text in a speech bubble before or after a doodle, optionally with a badge or with
 * cheering lice, flower particles and dimmed music. The doodle-index constructor looks the text up
 * as "story"+index and the cue as "Doodle"+index, and update loads that doodle once the dialog is
 * fully opaque. After the show animation a localized voice cue plays. The button, Enter and Escape
 * all go through continueGame, which stops the cue; if the music fade is cut short, the hide
 * animation brings the volume back. processChoice then either calls the given delegate or, without
 * one, starts the doodle directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using GameLib.Animation;
using GameLib.Input;
using GameLib.UI;
using talvidor.Properties;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework.Graphics;
using AtomicElem = GameLib.UI.AtomicElem;

namespace talvidor.UI {
	/// <summary>
	/// Displays story text, optionally with a badge and with cheering lice.
	/// </summary>
	public class StoryDialog : SpeechBubbleDialog {
		/// <summary>
		/// Set only by the doodle-index constructor, and cleared right after loadDoodle runs so
		/// that the doodle is loaded once.
		/// </summary>
		private DoodleLoader mLoader;
		private int mDoodleIndex;
		private GenericAnimation mMusicFadeAnimation;
		/// <summary>
		/// Last volume applied by fadeMusic. If the fade is interrupted, the hide animation ramps
		/// the volume from here back to 1.
		/// </summary>
		private float mCurrentMusicVolume;
		/// <summary>
		/// Set when continueGame interrupts the music fade, so that updateTransformMatrixForHide
		/// restores the volume gradually.
		/// </summary>
		private bool mMustRestoreMusicVolume;
		/// <summary>
		/// Makes the choir cue play once, on the first update after the show animation.
		/// </summary>
		private bool mMustStartCheer;
		private Cue mStoryCue;
		private string mStoryCueName;
		/// <summary>
		/// Null when no cheer lice are shown. update, draw and processChoice use this null check to
		/// decide whether to run the cheer effects and the music handling.
		/// </summary>
		private List<CheerLouse> mCheerLice;

		/// <summary>
		/// Passes false for fadeOutDoodle and showBadge and a null delegate, so processChoice
		/// starts the doodle itself.
		/// </summary>
		public StoryDialog(DoodleLoader loader, int doodleIndex, bool showCheerLice, bool startInDimState,
							LiceGame myGame)
		: this(Resources.ResourceManager.GetString("story" + doodleIndex, Resources.Culture), showCheerLice, startInDimState, false, false, "Doodle" + doodleIndex, myGame, null) {
			mLoader = loader;
			mDoodleIndex = doodleIndex;
		}

		private KeyControl mEnterKey = KeyControl.getControl(Keys.Enter);
		private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

		/// <param name="fadeOutDoodle">True for post-doodle, false for pre-doodle.</param>
		/// <param name="choiceDelegate">Called afterwards to display "go to next doodle" dialog.</param>
		public StoryDialog(string text, bool showCheerLice, bool startInDimState, bool fadeOutDoodle, bool showBadge,
						   string cueName, LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
		: base(startInDimState, myGame, choiceDelegate) {
			mFadeOutDoodle = fadeOutDoodle;
			// The dialog ends dimmed only when the doodle is not faded out.
			mEndInDimState = !fadeOutDoodle;
			mStoryCueName = cueName;

			// With a badge, the text is centered and wrapped at 700 with the badge image below it.
			// Without one, the text is left-aligned and wrapped at 550, and 90 of horizontal
			// padding goes before the button.
			if (showBadge) {
				mLines.setTextAttributes(mMyGame.StandardFont, 0.9f, LiceGame.TEXT_COLOR, Align.CENTER);
				mLines.LineKerning = 5;
				mLines.addVertPadding(185);
				mLines.addParagraph(700, text);
				mLines.addVertPadding(10);
				mLines.addElem(new ImageElem("Images/Pen Without Ink Window", LevelSelect.MASTER_DOODLER_BADGE_SOURCE_RECT, Color.White, mMyGame.Content));
				mLines.addBreak();

			} else {
				mLines.setTextAttributes(mMyGame.StandardFont, 0.9f, LiceGame.TEXT_COLOR, Align.LEFT);
				mLines.LineKerning = 5;
				mLines.addVertPadding(185);
				mLines.addParagraph(550, text);
				mLines.addVertPadding(10);
			}

			if (!showBadge) {
				mLines.addHorzPadding(90);
			}

			addButton(Resources.msg_continue, 0.75f, MAIN_BUTTON_COLOR, new ClickDelegate(continueGame));

			calcBoundsAndPositions();

			setBackgroundSize();

			// Eight lice on one baseline at y 599: five on the left and three on the right.
			if (showCheerLice) {
				mMustStartCheer = true;

				mCheerLice = new List<CheerLouse>();
				mCheerLice.Add(new CheerLouse(99, 599, myGame));
				mCheerLice.Add(new CheerLouse(151, 599, myGame));
				mCheerLice.Add(new CheerLouse(189, 599, myGame));
				mCheerLice.Add(new CheerLouse(310, 599, myGame));
				mCheerLice.Add(new CheerLouse(266, 599, myGame));

				mCheerLice.Add(new CheerLouse(1153, 599, myGame));
				mCheerLice.Add(new CheerLouse(1111, 599, myGame));
				mCheerLice.Add(new CheerLouse(1061, 599, myGame));

				// Spawn a line of flower particles below the speech bubble.
				SafeTexture2D penPlayground = SafeTexture2D.get("Images/Pen With Ink Window", mMyGame.Content);
				new FlowerParticleSource(new Vector2(640, 740), -1, new FlowerLineParticleSpawner(new Vector2(-560, 0), Louse.FLOWER_PARTICLE_COLORS_HONEY, penPlayground));

				// Dim the background music.
				mMusicFadeAnimation = new GenericAnimation();
				// fadeMusic is the callback; it both stores and applies each animated value.
				mMusicFadeAnimation.init(fadeMusic, 1f);
				mMusicFadeAnimation.add(1f, 1f, 0f);
				mMusicFadeAnimation.add(6f, 1f, 0f);
				mMusicFadeAnimation.add(1f, 1f, 1f);
				mMusicFadeAnimation.start();
			}
		}

		public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {
			base.update(keyboard, mouse, elapsedSeconds);

			// Load next doodle.
			if (mLoader != null) {
				// Waits until Alpha is exactly 1 before loading.
				if (Alpha == 1)
				{
					mLoader.loadDoodle(mDoodleIndex);
					mLoader = null;
				}
			}

			if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) {
				return;
			}

			// The voice cue starts only once. Its name gets "-en" for English and "-de" for any
			// other language, for example "Doodle3-en".
			if ((mStoryCue == null) && mStoryCueName != null) {
				string ENG_or_GER = mMyGame.Language == Language.ENGLISH ? "-en" : "-de";
				mStoryCue = mMyGame.SoundBank.GetCue(mStoryCueName + ENG_or_GER);
				mStoryCue.Play();
			}

			if (mCheerLice != null) {
				mMusicFadeAnimation.update(elapsedSeconds);

				if (mMustStartCheer) {
					mMustStartCheer = false;
					mMyGame.SoundBank.PlayCue("Choir");
				}

				foreach (CheerLouse cheerLouse in mCheerLice) {
					cheerLouse.update(elapsedSeconds);
				}
				// The static particle container and sources are only advanced while cheer lice are
				// shown.
				sParticleContainer.update(elapsedSeconds);
				sParticleSources.update(elapsedSeconds);
			}

			// Enter and Escape act like the continue button, but only after the show or hide
			// animation has finished.
			if (mEscKey.isTriggered(keyboard, elapsedSeconds) || mEnterKey.isTriggered(keyboard, elapsedSeconds)) {
				continueGame();
			}
		}

		public void continueGame() {
			if ((mStoryCue != null) && mStoryCue.IsPlaying) {
				mStoryCue.Stop(AudioStopOptions.AsAuthored);
			}

			// If the fade has not finished, it is stopped where it is and the hide animation
			// raises the volume from mCurrentMusicVolume.
			if ((mMusicFadeAnimation != null) && mMusicFadeAnimation.isRunning()) {
				mMusicFadeAnimation.stop();
				mMustRestoreMusicVolume = true;
			}

			choiceSelected(0, true);
		}

		public override void draw() {
			// The particles must stay behind the speech bubble, so draw them first.
			if (mCheerLice != null) {
				sParticleContainer.draw(mMyGame.mSpriteBatch);
			}

			Background.draw(mMyGame.mSpriteBatch);
			mLines.draw(mMyGame.mSpriteBatch);

			// All auras are drawn before any louse, so no aura covers a neighbouring louse.
			if (mCheerLice != null) {
				foreach (CheerLouse cheerLouse in mCheerLice) {
					cheerLouse.drawAura(mMyGame.mSpriteBatch);
				}
				foreach (CheerLouse cheerLouse in mCheerLice) {
					cheerLouse.drawLouse(mMyGame.mSpriteBatch);
				}
			}
		}

		protected override void processChoice() {
			// Restore the music volume.
			if (mCheerLice != null) {
				// Sets the music volume back to 1 whenever cheer lice were shown.
				mMyGame.SoundManager.dimMusicVolume(1f);
			}

			// Callback to display "go to next doodle" dialog.
			if (mChoiceDelegate != null) {
				mChoiceDelegate.Invoke(mChoice);
			} else {
				// Pre-doodle convenience shortcut: directly start playing the doodle!
				mMyGame.Doodle.showLoadAndIntroMessage(mDoodleIndex, false, true);
			}
		}

		/// <summary>
		/// While hiding, the volume is current + (1 − current)·(1 − currentValue). With current 0.2
		/// and currentValue 0.5 this gives 0.6, and it reaches 1 when currentValue is 0.
		/// </summary>
		protected override void updateTransformMatrixForHide(float currentValue) {
			base.updateTransformMatrixForShow(currentValue);

			if (mMustRestoreMusicVolume) {
				mMyGame.SoundManager.dimMusicVolume(mCurrentMusicVolume + ((1f - mCurrentMusicVolume) * (1f - currentValue)));
			}
		}

		/// <summary>
		/// Callback for mMusicFadeAnimation. It records the value so updateTransformMatrixForHide
		/// can ramp from it.
		/// </summary>
		public void fadeMusic(float currentValue) {
			mCurrentMusicVolume = currentValue;
			mMyGame.SoundManager.dimMusicVolume(currentValue);
		}
	}
}

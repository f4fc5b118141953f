/*
 * Starts the background music and controls the music and sound-effect audio categories. The volume
 * properties apply at once. setMusicVolumeAfterLoad instead starts a VolumeFadeIn, and the
 * component enables its Update only while that fade runs, disabling itself when it ends. reset
 * restores both categories to full volume and drops any fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;
using GameLib.Animation.Predef;

namespace talvidor.UI
{
	public class SoundManager : GameComponent
	{
		#region fields

		private AudioCategory mMusicCategory, mSoundFXCategory;

		private VolumeAnimation mMusicFadeAnimation;

		private float mMusicVolume;
		private float mSoundFXVolume;

		#endregion

		#region properties

		public float MusicVolume
		{
			get{ return mMusicVolume; }
			set
			{
				mMusicVolume = value;
				mMusicCategory.SetVolume( mMusicVolume );
			}
		}

		public float SoundFXVolume
		{
			get{ return mSoundFXVolume; }
			set
			{
				mSoundFXVolume = value;
				mSoundFXCategory.SetVolume( mSoundFXVolume );
			}
		}

		#endregion

		#region methods

		public SoundManager( LiceGame myGame )
			: base( myGame )
		{
			// start sound loops
			myGame.SoundBank.PlayCue( "Background Music" );

			// acquire sound categories
			mSoundFXCategory = myGame.AudioEngine.GetCategory( "Default" );
			mMusicCategory = myGame.AudioEngine.GetCategory( "Music" );
			
			// reset runs after both categories are fetched, because it sets their volumes.
			reset();
		}

		public override void Update( GameTime gameTime )
		{
			// Update only runs while Enabled is true, which is set only after a fade animation has
			// been created.
			if( mMusicFadeAnimation.isRunning() )
			{
				mMusicFadeAnimation.update( ( float ) gameTime.ElapsedGameTime.TotalSeconds );
				if( !mMusicFadeAnimation.isRunning() )
					Enabled = false;
			}
		}

		public void reset()
		{
			Enabled = false;
			mMusicFadeAnimation = null;
			mMusicCategory.SetVolume( 1 );
			mSoundFXCategory.SetVolume( 1 );
		}

		public void setMusicVolumeAfterLoad( float volume )
		{
			mMusicVolume = volume;
			// At volume 1 no fade starts, so the music stays at the level reset set.
			if( mMusicVolume != 1 )
			{
				mMusicFadeAnimation = new VolumeFadeIn( mMusicCategory, 2, 1, mMusicVolume );
				mMusicFadeAnimation.start();
				Enabled = true;
			}
		}

		public void dimMusicVolume( float factor )
		{
			// Volumes at or below 0.75 are left alone. Above that, factor blends from 0.75 towards
			// the stored volume: volume 1 with factor 0.5 gives 0.875. mMusicVolume itself is not
			// changed.
			if( mMusicVolume <= 0.75f )
				return;

			mMusicCategory.SetVolume( 0.75f + ( mMusicVolume - 0.75f )  * factor );
		}

		#endregion
	}
}

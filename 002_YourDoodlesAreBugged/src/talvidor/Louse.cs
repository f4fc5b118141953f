/*
 * Simulates one bug on a pixel grid and draws it. The bug walks, jumps over gaps, falls,
 * teleports, briefly flips gravity, drowns, or dies in lava on a doodle. complexUpdate and
 * simpleUpdate count down mNextMoveDelay and dispatch on mMode to walk, jump, fall or teleport.
 * Every grid move goes through setNewPos, which restores the old pixel, asks the doodle what lies
 * under the louse, tracks honey targets and secrets, and spawns particle effects. Grid cells map
 * to scene coordinates at a factor of 3. Instances come from a static pool through getLouse and
 * are returned in bulk by recycleLice; save and the reader-based init must keep the same field
 * order.
 */
using System;
using System.Collections.Generic;
using GameLib.Animation;
using GameLib.IO;
using GameLib.Particle;
using GameLib.SafeAsset;
using GameLib.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace talvidor
{
/**
 * This represents a bug that just won't die.
 */
public class Louse : RotateAnimationTarget2D, UniformScaleAnimationTarget, MoveAnimationTarget2D
{
	// Constants.
	private const int MAX_JUMP_INDEX = 36;
	/// <summary>
	/// Length in seconds of each half of a teleport: shrinking into the entry teleporter, then
	/// growing out at its buddy.
	/// </summary>
	private const float TELEPORT_DURATION = 0.3f;
	/// <summary>
	/// Number of updates a louse survives below the water line. Air refills by one per update above
	/// it, and the body color fades toward COLOR_DEAD as air drops: 90 of 180 gives a color halfway
	/// between.
	/// </summary>
	private const int MAX_AIR = 180;
	/// <summary>
	/// Passed to FlowerParticleSource as its first timing argument.
	/// </summary>
	private const float PARTICLE_SPAWN_DURATION = 0.3f;

	/// <summary>
	/// Cooldown in seconds between "Touch Ink" sounds from one louse; each louse starts with a
	/// random fraction of it.
	/// </summary>
	public static float sWaitUntilNextSoundDuration = 10.0f;

	/// <summary>
	/// Horizontal step for each jump frame, read at mJumpIndex after it is incremented;
	/// getJumpDeltaX negates it for facing and gravity. Its 37 entries cover indices 0 through
	/// MAX_JUMP_INDEX, where a normal jump ends.
	/// </summary>
	private static readonly int[] JUMP_X =
	{
		0, 0, 0, 0, 0, 0, 0,
		1, 1, 0, 0, 1, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1, 0, 1, 1, 0, 0, 1, 1, 0, 0, 1, 0, 0, 0, 1,
		0
	};

	/// <summary>
	/// Vertical step per jump frame, with the same length and index as JUMP_X; getJumpDeltaY
	/// negates it when gravity is UP.
	/// </summary>
	private static readonly int[] JUMP_Y =
	{
		-1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 0, 0, 0, 0, 1, 1, 1,
		1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1
	};

	/// <summary>
	/// COLOR_ALIVE and COLOR_DEAD are the two ends of the drowning color lerp; COLOR_DEAD also
	/// tints a louse once it dies.
	/// </summary>
	private static readonly Color COLOR_ALIVE = Color.Red;
	private static readonly Color COLOR_DEAD = new Color(144, 112, 112);

	/// <summary>
	/// Center of the 32 by 32 louse sprite, used as the rotation and scale origin for both drawn
	/// layers.
	/// </summary>
	public static readonly Vector2 ORIGIN = new Vector2(16.0f, 16.0f);

	/// <summary>
	/// Sleep marks: index 0 is drawn to the right of a right-facing louse, index 1 to the left of a
	/// left-facing one.
	/// </summary>
	private static readonly Rectangle[] ZZZ_SOURCE_RECT = { new Rectangle(722, 598, 12, 21), new Rectangle(722, 619, 12, 21) };

	/// <summary>
	/// Neutral, Dead, Asleep, + zero based source rects.
	/// </summary>
	public static readonly Rectangle[] SOURCE_RECTS =
{	new Rectangle( 626, 598, 32, 32 ), new Rectangle( 658, 598, 32, 32 ), new Rectangle( 690, 598, 32, 32 ),
	new Rectangle( 626, 630, 32, 32 ), new Rectangle( 658, 630, 32, 32 ), new Rectangle( 690, 630, 32, 32 ),
	new Rectangle( 626, 662, 32, 32 ), new Rectangle( 658, 662, 32, 32 ), new Rectangle( 690, 662, 32, 32 ),
	new Rectangle( 626, 694, 32, 32 ), new Rectangle( 658, 694, 32, 32 ), new Rectangle( 690, 694, 32, 32 ),
};

	/// <summary>
	/// Two spear colors; SpearParticleSpawner uses each for two particles in a row.
	/// </summary>
	private static readonly Color[] SPEAR_PARTICLE_COLORS_HONEY = new Color[]{
		Color.Yellow,
		new Color( 255, 96, 1 )
	};

	/// <summary>
	/// Cycled one per particle by FlowerParticleSpawner for the honey effect.
	/// </summary>
	public static readonly Color[] FLOWER_PARTICLE_COLORS_HONEY = new Color[]{
		new Color( 251, 103, 255 ),
		new Color( 255, 75,  202 ),
		new Color( 255, 57,  99  ),
		new Color( 226, 255, 19  ),
		new Color( 120, 255, 19  ),
		new Color( 29,  255, 32  ),
		new Color( 47,  255, 251 ),
		new Color( 75,  217, 255 ),
		new Color( 57,  167, 255 )
	};

	/// <summary>
	/// Used for both spear and flower particles when a blue louse reaches a secret.
	/// </summary>
	private static readonly Color[] PARTICLE_COLORS_SECRET = new Color[]{
		new Color( 73, 88, 255 ),
		new Color( 171, 255, 250 ),
		new Color( 37, 168, 255 )
	};

	/// <summary>
	/// Two streak images handed to SpearParticleSpawner.
	/// </summary>
	public static readonly Rectangle[] SPEAR_PARTICLE_IMAGE_RECTS =
{
	new Rectangle(  558, 829, 48, 5 ),
	new Rectangle(  558, 834, 20, 5 )
};

	/// <summary>
	/// Eight flower images handed to FlowerParticleSpawner.
	/// </summary>
	public static readonly Rectangle[] FLOWER_SOURCE_RECTS =
{
	new Rectangle( 448, 754, 73, 73 ),
	new Rectangle( 521, 754, 75, 75 ),
	new Rectangle( 448, 827, 56, 56 ),
	new Rectangle( 504, 829, 54, 54 ),
	new Rectangle( 448, 883, 45, 45 ),
	new Rectangle( 493, 883, 43, 43 ),
	new Rectangle( 536, 883, 40, 40 ),
	new Rectangle( 576, 883, 39, 39 )
};

	// Active and recycled lice.
	private static List<Louse> sActiveLice = new List<Louse>();
	/// <summary>
	/// Pool of lice returned by recycleLice; getLouse takes from its end before constructing new
	/// ones, while sActiveLice holds every louse handed out since the last recycle.
	/// </summary>
	private static List<Louse> sInactiveLice = new List<Louse>();

	// The animation to use when funneling into honey.
	private class SpearParticleSource : Particle2DSource
	{
		/// <summary>
		/// Registers itself in the given source list as soon as it is built, so the louse only
		/// keeps the reference to move it later.
		/// </summary>
		public SpearParticleSource( Vector2 pos, Particle2DSourceList sources, Particle2DSpawner spawner )
		:
		base( pos, 0.45000002f, -1.0f, sources, spawner )
		{
			sources.add( this );
		}
	}

	/// <summary>
	/// Flower counterpart of SpearParticleSource, timed by PARTICLE_SPAWN_DURATION and registering
	/// itself the same way.
	/// </summary>
	private class FlowerParticleSource : Particle2DSource
	{
		public FlowerParticleSource( Vector2 pos, Particle2DSourceList sources, Particle2DSpawner spawner )
		:
		base( pos, PARTICLE_SPAWN_DURATION, -1.0f, sources, spawner )
		{
			sources.add( this );
		}
	}

	// The particle spawner used when funneling into honey.
	private class SpearParticleSpawner : PointParticle2DSpawner
	{
		/// <summary>
		/// Counts particles spawned so far, used to pick colors in order.
		/// </summary>
		private int mColorIndex;
		private Color[] mColors;

		/// <summary>
		/// Sets up streaks that live one second and head out toward a radius of 300. Their alpha
		/// and scale targets are zero, with short delays.
		/// </summary>
		public SpearParticleSpawner( Color[] colors, SafeTexture2D texture, Particle2DContainer container )
		:
		base( 15, texture, Vector2.Zero, container, SPEAR_PARTICLE_IMAGE_RECTS )
		{
			mColors = colors;
			mParticleLifetime = 1.0f;

			mTargetRadius.mValue = 300.0f;
			mTargetAlpha.mValue = 0.0f;
			mTargetAlpha.mDelay = 0.5f;
			mTargetScale.mValue = 0.0f;
			mTargetScale.mDelay = 0.25f;
		}

		/// <summary>
		/// The color advances every second particle. With two colors, particles 0 and 1 take
		/// mColors[0], particles 2 and 3 take mColors[1], then it repeats. The color is set before
		/// base.initParticle so it applies to this particle. The rotation is copied from MoveAngle
		/// after the base call, so each streak points along its direction of travel.
		/// </summary>
		protected override void initParticle( Particle2D particle, Vector2 pos )
		{
			mColor = mColors[ mColorIndex / 2 % mColors.Length ];
			mColorIndex++;

			base.initParticle( particle, pos );

			particle.Rotation = particle.MoveAngle;
		}
	}

	private class FlowerParticleSpawner : PointParticle2DSpawner
	{
		private int mColorIndex;
		private Color[] mColors;

		/// <summary>
		/// The vertical vector passed to the base flips sign with gravity, so the effect is
		/// mirrored for a louse walking upside down.
		/// </summary>
		public FlowerParticleSpawner( Color[] colors, SafeTexture2D texture, Particle2DContainer container, Gravity gravity )
		:
		base( 5, texture, new Vector2( 0.0f, 7.5f * ( gravity == Gravity.DOWN ? 1 : -1 ) ),
		      container, FLOWER_SOURCE_RECTS )
		{
			mColors = colors;

			mTargetAlpha.mValue = 0.0f;
			mTargetAlpha.mDelay = 0.5f;
			mTargetScale.mValue = 0.0f;
			mTargetScale.mDelay = 0.5f;
			// Target rotation of two full turns. Particles live two seconds, and their fade and
			// shrink targets are delayed by half a second.
			mTargetRotation.mValue = 2 * MathHelper.TwoPi;
			mParticleLifetime = 2.0f;

			mTargetRadius.mValue = 600.0f;
		}

		protected override void initParticle( Particle2D particle, Vector2 pos )
		{
			// One color per particle, wrapping around the palette; it is set before the base call
			// so it applies to this particle.
			mColor = mColors[ mColorIndex++ % mColors.Length ];

			base.initParticle( particle, pos );
		}
	}

	/// <summary>
	/// Facing direction. Under UP gravity, the horizontal sign of a step in that direction is
	/// mirrored.
	/// </summary>
	public enum Dir
	{
		LEFT,
		RIGHT
	}

	/// <summary>
	/// DOWN is the normal state. UP means the louse walks on the underside of pixels, with vertical
	/// and horizontal steps mirrored.
	/// </summary>
	private enum Gravity
	{
		DOWN,
		UP
	}

	/// <summary>
	/// WALK steps along the ground, JUMP follows the JUMP_X/JUMP_Y arc, FALL drops one cell per
	/// move, and TELEPORT lets mTeleportAnimation drive the position.
	/// </summary>
	private enum Mode
	{
		WALK,
		JUMP,
		FALL,
		TELEPORT
	}

	// Member data.
	private LiceGame mMyGame;
	/// <summary>
	/// Grid the louse lives on; all obstacle queries and pixel writes go through it.
	/// </summary>
	private DoodleBase mDoodle;

	protected SafeTexture2D mSprite;
	protected Color mColor;
	/// <summary>
	/// A grid cell, not scene coordinates; multiply by 3 for scene space.
	/// </summary>
	protected Point mPos;

	protected Dir mDir;

	private Gravity mGravity;
	private Mode mMode;
	/// <summary>
	/// Seconds until the next move. Within the movement code, only a forward walking step sets it
	/// above zero, so jumps and falls advance one cell on every update.
	/// </summary>
	private float mNextMoveDelay;
	/// <summary>
	/// Where the current jump began. A blocked jump that never left this column triggers turn and
	/// stuck tracking.
	/// </summary>
	private Point mPosBeforeJump;
	/// <summary>
	/// Current row in the jump tables; it also drives the draw-time spin during a gravity-invert
	/// jump.
	/// </summary>
	private int mJumpIndex;
	/// <summary>
	/// Rotates through 0, 1 and -1, so successive jumps start at different offsets in the tables.
	/// </summary>
	private int mStartJumpIndex;

	/// <summary>
	/// Pixel color under the louse, restored by removeLouseAt when it moves away.
	/// </summary>
	private Color mBackground;

	/// <summary>
	/// Last cell where the louse turned while facing right, and how many times in a row it turned
	/// there; the left pair works the same way.
	/// </summary>
	private Point mRightTurnPos;
	private int mRightSameSpotTurnCount;
	private Point mLeftTurnPos;
	private int mLeftSameSpotTurnCount;
	/// <summary>
	/// While above zero, gaps ahead are stepped into instead of jumped over; each forward step
	/// lowers it by one.
	/// </summary>
	private int mDropInsteadOfJumpGapCounter;

	private bool mDead;

	/// <summary>
	/// True during the short jump started by a gravity-invert pixel; gravity only flips when that
	/// jump ends.
	/// </summary>
	private bool mGravityInvertJump;

	private RotateAnimation2D mLouseRotateAnimation;

	/// <summary>
	/// Remaining underwater updates, from MAX_AIR down to zero.
	/// </summary>
	private int mAir;
	/// <summary>
	/// Whether the last ground touched was ink, so the ink sound only plays on a new contact.
	/// </summary>
	private bool mLastContactWasInk;
	private float mWaitUntilNextSound;

	/// <summary>
	/// Both are written through the animation target interfaces and used when drawing.
	/// </summary>
	protected float mScale;
	protected float mRotation;

	// Sleeping.
	private bool mSleeping;
	/// <summary>
	/// Grows by 0.01 per update to 1.4, then wraps to 0. Up to 1.0 it is the ZZZ draw scale; above
	/// that the ZZZ fades out.
	/// </summary>
	private float mSleepZZZSize;

	// Teleport.
	private Teleporter mCurrentTeleporter;
	/// <summary>
	/// Move, rotate and scale animations built on the first teleport and reused afterwards, reached
	/// by index 0, 1 and 2.
	/// </summary>
	private AnimationContainer mTeleportAnimation;

	// Touched honey.
	private SpearParticleSource mSpearParticles;
	private FlowerParticleSource mFlowerParticles;
	/// <summary>
	/// Set the first time the louse enters honey, so the sound, spin and particles play only once
	/// per init.
	/// </summary>
	private bool mWasInTarget;

	// Blue louse.
	private bool mBlueLouse;

	// Properties.
	public Vector2 Pos { get { return new Vector2( mPos.X, mPos.Y ); } }
	public float Scale { get { return mScale; } set { mScale = value; } }
	public float Rotation { get { return mRotation; } set { mRotation = value; } }
	/// <summary>
	/// Setting true picks a random starting ZZZ size, so sleeping lice are out of phase. Setting
	/// false plays the wake sound and a full spin in the facing direction.
	/// </summary>
	public bool Sleeping
	{
		get { return mSleeping; }
		set
		{
			mSleeping = value;

			if ( mSleeping )
			{
				mSleepZZZSize = (float)LiceGame.sRandom.NextDouble();
			}
			else
			{
				mDoodle.playLouseSound( "Wake Up", mPos.X );
				mLouseRotateAnimation = new RotateAnimation2D();
				mLouseRotateAnimation.rotateBy( this, 0.2f, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.TwoPi : MathHelper.TwoPi ) );
			}
		}
	}
	/// <summary>
	/// Setting true also tints the louse blue; setting false leaves the current color until
	/// initStandard runs.
	/// </summary>
	public bool BlueLouse { set { mBlueLouse = value; if ( mBlueLouse ) { mColor = Color.Blue; } } get { return mBlueLouse; } }

	/**
	* Use getLouse() to create/recycle a Louse.
	*/
	protected Louse( LiceGame myGame, DoodleBase doodle )
	{
		mMyGame = myGame;
		mDoodle = doodle;

		// All louse and ZZZ source rectangles index into this texture.
		mSprite = SafeTexture2D.get( "Images/Pen Without Ink Window", myGame.Content );
	}

	/**
	* Initializes this Louse with a set of initial values.
	*/
	protected void init( Point pos, Color background, bool blueLouse )
	{
		// Resets every per-run field, since a recycled louse still carries state from its last
		// use; initStandard resets the rest.
		mBackground = background;
		mBlueLouse = blueLouse;
		mPos = pos;

		mMode = Mode.WALK;

		// Random starting direction with even odds.
		mDir = ( LiceGame.sRandom.NextDouble() > 0.5 ? Dir.LEFT : Dir.RIGHT );

		mNextMoveDelay = 0.0f;

		mJumpIndex = 0;
		mStartJumpIndex = 0;
		mPosBeforeJump = new Point( 0, 0 );

		mRightTurnPos = new Point( -1, -1 );
		mRightSameSpotTurnCount = 0;
		mLeftTurnPos = new Point( -1, -1 );
		mLeftSameSpotTurnCount = 0;
		mDropInsteadOfJumpGapCounter = 0;

		mLastContactWasInk = false;
		// Random cooldown between 0 and sWaitUntilNextSoundDuration, so lice created together
		// start at different points.
		mWaitUntilNextSound = (float)( LiceGame.sRandom.NextDouble() * sWaitUntilNextSoundDuration );

		initStandard();
	}

	/// <summary>
	/// Reads fields in exactly the order save writes them; any change to one must be mirrored in
	/// the other. The background is taken to be white canvas, and the remaining state is reset by
	/// initStandard.
	/// </summary>
	private void init( TypedReader reader )
	{
		mBackground = DoodleBase.CANVAS_WHITE;
		mBlueLouse = reader.readBool();
		mPos = reader.readPoint();

		// Enums are stored as their int values, so reordering Mode or Dir changes the meaning of
		// saved data.
		mMode = (Mode)reader.readInt();

		mDir = (Dir)reader.readInt();

		mNextMoveDelay = reader.readFloat();

		mJumpIndex = reader.readInt();
		mStartJumpIndex = reader.readInt();
		mPosBeforeJump = reader.readPoint();

		mRightTurnPos = reader.readPoint();
		mRightSameSpotTurnCount = reader.readInt();
		mLeftTurnPos = reader.readPoint();
		mLeftSameSpotTurnCount = reader.readInt();
		mDropInsteadOfJumpGapCounter = reader.readInt();

		mLastContactWasInk = reader.readBool();
		mWaitUntilNextSound = reader.readFloat();

		initStandard();
	}

	/// <summary>
	/// Covers state that is not saved: gravity returns to DOWN and air to full, and sleep, death,
	/// and any teleport or honey effect are cleared. Scale starts at 0, so the louse grows in at
	/// 0.07 per update and reaches 1 on the 15th.
	/// </summary>
	private void initStandard()
	{
		mColor = ( mBlueLouse ? Color.Blue : COLOR_ALIVE );
		mGravity = Gravity.DOWN;

		mScale = 0.0f;
		mRotation = 0.0f;

		mAir = MAX_AIR;

		// Sleeping.
		mSleeping = false;
		mSleepZZZSize = 0.0f;

		mDead = false;

		mGravityInvertJump = false;

		mLouseRotateAnimation = null;

		// Teleport.
		mCurrentTeleporter = null;
		mTeleportAnimation = null;

		// honey.
		mSpearParticles = null;
		mFlowerParticles = null;
		mWasInTarget = false;
	}

	/// <summary>
	/// Writes the per-run fields read back by init(TypedReader); order and types must match it.
	/// </summary>
	public void save( TypedWriter writer )
	{
		writer.write( mBlueLouse );
		writer.write( mPos );

		writer.write( (int)mMode );

		writer.write( (int)mDir );

		writer.write( mNextMoveDelay );

		writer.write( mJumpIndex );
		writer.write( mStartJumpIndex );
		writer.write( mPosBeforeJump );

		writer.write( mRightTurnPos );
		writer.write( mRightSameSpotTurnCount );
		writer.write( mLeftTurnPos );
		writer.write( mLeftSameSpotTurnCount );
		writer.write( mDropInsteadOfJumpGapCounter );

		writer.write( mLastContactWasInk );
		writer.write( mWaitUntilNextSound );
	}

	/**
	* Updates this Louse.
	* Note: assumes ink was already checked.
	*/
	public void complexUpdate( float elapsedSeconds, List<Teleporter> teleporters, List<Barrier> barriers, float waterPos )
	{
		// Update animation.
		if ( mLouseRotateAnimation != null )
		{
			// The rotation animation keeps running even for dead lice, so the death spin can
			// finish.
			mLouseRotateAnimation.update( elapsedSeconds );

			if ( ! mLouseRotateAnimation.isRunning() )
			{
				mLouseRotateAnimation = null;
			}
		}

		// Dead lice do nothing else and stay on their last cell.
		if ( ! mDead )
		{
			// While teleporting, scale and position belong to mTeleportAnimation, and skipping the
			// teleporter check keeps a teleport from restarting partway through.
			if ( mMode != Mode.TELEPORT )
			{
				// Update scale.
				if ( mScale < 1.0f )
				{
					mScale = Math.Min( 1.0f, mScale + 0.07f );
				}

				// Check for a teleport.
				if ( teleporters != null )
				{
					foreach ( Teleporter teleporter in teleporters )
					{
						// Only the first teleporter in range is used.
						if ( teleporter.isInRange( mPos ) )
						{
							startTeleport( teleporter );
							break;
						}
					}
				}

				// Check for near barrier.
				if ( barriers != null )
				{
					foreach ( Barrier barrier in barriers )
					{
						if ( barrier.isInKeyRange( mPos ) )
						{
							break;
						}
					}
				}
			}

			// Check if sleeping.
			if ( ! mSleeping )
			{
				// The delay keeps falling past zero while jumping or falling; the next forward
				// walking step overwrites it.
				mNextMoveDelay -= elapsedSeconds;

				mWaitUntilNextSound -= elapsedSeconds;

				// walk and jump can set mDead on lava, and the checks below pick that up in the
				// same update.
				if ( mNextMoveDelay <= 0.0f )
				{
					switch ( mMode )
					{
						case Mode.WALK: walk(); break;
						case Mode.JUMP: jump(); break;
						case Mode.FALL: fall(); break;
						case Mode.TELEPORT: teleport( elapsedSeconds ); break;
					}
				}

				// Check for water.
				if ( ! mDead && mDoodle is Doodle )
				{
					// Larger Y is lower on the grid, so this is true below the water line. With
					// MAX_AIR 180, after 60 updates underwater the color sits two thirds of the
					// way from COLOR_DEAD to COLOR_ALIVE; at zero the louse dies.
					if ( waterPos < mPos.Y )
					{
						mAir--;
						mColor = Color.Lerp( COLOR_DEAD, COLOR_ALIVE, (float)mAir / MAX_AIR );

						if ( mAir == 0 )
						{
							mDead = true;
						}
					}
					else if ( mAir < MAX_AIR )
					{
						// Air comes back one per update above water, restoring the color along the
						// same lerp.
						mAir++;
						mColor = Color.Lerp( COLOR_DEAD, COLOR_ALIVE, (float)mAir / MAX_AIR );
					}
				}

				// Check if the cycle terminated.
				if ( mDead )
				{
					( (Doodle)mDoodle ).notifyDeadLouse( mPos.X );
					// Reached only in the update where the louse dies, because later updates fail
					// the !mDead check. The Doodle is told the column, and the body turns
					// COLOR_DEAD and does a half turn.
					mColor = COLOR_DEAD;
					mLouseRotateAnimation = new RotateAnimation2D();
					mLouseRotateAnimation.rotateBy( this, 0.1f, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.Pi : MathHelper.Pi ) );
				}
			}
			else
			{
				// Sleeping lice do not move, breathe or count down sounds; only the ZZZ cycle
				// advances, wrapping after about 140 updates.
				mSleepZZZSize += 0.01f;

				if ( mSleepZZZSize > 1.4f )
				{
					mSleepZZZSize = 0.0f;
				}
			}
		}
	}

	/// <summary>
	/// A lighter update with no teleporter, water, death or sleep handling; a louse in TELEPORT
	/// mode throws NotSupportedException here.
	/// </summary>
	public void simpleUpdate( float elapsedSeconds, bool firstInIteration )
	{
		// Update animation.
		if ( mLouseRotateAnimation != null )
		{
			mLouseRotateAnimation.update( elapsedSeconds );

			if ( ! mLouseRotateAnimation.isRunning() )
			{
				mLouseRotateAnimation = null;
			}
		}

		// Update scale.
		if ( mScale < 1.0f )
		{
			mScale = Math.Min( 1.0f, mScale + 0.07f );
		}

		mNextMoveDelay -= elapsedSeconds;

		if ( firstInIteration )
		{
			// The sound cooldown only counts on the first call of an iteration, so several calls
			// in one iteration tick it once.
			mWaitUntilNextSound -= elapsedSeconds;
		}

		if ( mNextMoveDelay <= 0.0f )
		{
			switch ( mMode )
			{
				case Mode.WALK: walk(); break;
				case Mode.JUMP: jump(); break;
				case Mode.FALL: fall(); break;
				case Mode.TELEPORT: throw new NotSupportedException();
			}
		}
	}

	/**
	* Draws this Louse.
	*/
	public virtual void draw( SpriteBatch spriteBatch, float zoom )
	{
		// Set position.
		Vector2 pos;
		SpriteEffects flip;
		// The pixel row is offset by -1 under DOWN gravity and by +2 under UP. Inverted lice are
		// flipped vertically, and their horizontal flip is the opposite of the upright case,
		// matching the mirrored meaning of mDir.
		if ( mGravity == Gravity.DOWN )
		{
			pos = new Vector2( mPos.X * zoom, ( mPos.Y - 1 ) * zoom );
			flip = ( mDir == Dir.RIGHT ? SpriteEffects.None : SpriteEffects.FlipHorizontally );
		}
		else
		{
			pos = new Vector2( mPos.X * zoom, ( mPos.Y + 2 ) * zoom );
			flip = ( mDir == Dir.RIGHT ? SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally : SpriteEffects.FlipVertically );
		}

		// HACK: An ugly hack to handle spring rotations.
		float r = 0.0f;
		// During a gravity-invert jump the sprite turns by Pi times mJumpIndex / 18, reaching a
		// half turn when the jump ends at index 18. For example, index 9 gives a quarter turn,
		// negative when facing left.
		if ( mGravityInvertJump )
		{
			r = MathHelper.Pi * ((float)mJumpIndex / 18) * ( mDir == Dir.LEFT ? -1 : 1 );
		}

		// Draw ZZZs.
		if ( mSleeping )
		{
			// The ZZZ offset from the louse is divided by 4 - zoom: at zoom 3 it is 8 right and 14
			// up, at zoom 2 it is 4 and 7.
			float scale = 4 - zoom;

			// mSleepZZZSize is used directly as the draw scale, growing from nothing to full size.
			if ( mSleepZZZSize <= 1.0f ) // Fade in.
			{
				if ( mDir == Dir.RIGHT )
				{
					spriteBatch.Draw( mSprite.Asset, new Vector2( pos.X + 8.0f / scale, pos.Y - 14.0f / scale ),
					                  ZZZ_SOURCE_RECT[ 0 ], Color.White, 0.0f, new Vector2( 0, 21 ),
					                  mSleepZZZSize, SpriteEffects.None, 0.0f );
				}
				else
				{
					spriteBatch.Draw( mSprite.Asset, new Vector2( pos.X - 8.0f / scale, pos.Y - 14.0f / scale ),
					                  ZZZ_SOURCE_RECT[ 1 ], Color.White, 0.0f, new Vector2( 12, 21 ),
					                  mSleepZZZSize, SpriteEffects.None, 0.0f );
				}
			}
			else // Fade out.
			{
				// Alpha drops by 637 per unit above 1.0: at 1.2 it is about 127, and it reaches
				// about 0 at 1.4, just before the size wraps.
				byte alpha = (byte)( 255 - ( mSleepZZZSize - 1.0f ) * 637.0f );
				if ( mDir == Dir.RIGHT )
				{
					spriteBatch.Draw( mSprite.Asset, new Vector2( pos.X + 8.0f / scale, pos.Y - 14.0f / scale ),
					                  ZZZ_SOURCE_RECT[ 0 ], new Color( (byte)255, (byte)255, (byte)255, alpha ), 0.0f,
					                  new Vector2( 0, 21 ), 1.0f, SpriteEffects.None, 0.0f );
				}
				else
				{
					spriteBatch.Draw( mSprite.Asset, new Vector2( pos.X - 8.0f / scale, pos.Y - 14.0f / scale ),
					                  ZZZ_SOURCE_RECT[ 1 ], new Color( (byte)255, (byte)255, (byte)255, alpha ), 0.0f,
					                  new Vector2( 12, 21 ), 1.0f, SpriteEffects.None, 0.0f );
				}
			}
		}

		// Draw louse.
		int tempZoom = (int)( zoom + 0.5f );
		// Zoom is rounded to pick one of three pre-drawn sprite sizes per row, and the remainder
		// becomes the draw scale. For example, zoom 2.2 picks column 1 and scales by 1.1. Only
		// rounded zooms of 1 to 3 stay inside each three-entry row.
		int zoomOffset = tempZoom - 1;
		zoom /= tempZoom;
		// Two layers are drawn. First comes the tinted body from the row at offset 3. Then a white
		// overlay from offset 0, or 6 when dead, or 9 when asleep, with dead taking priority. Both
		// share rotation, origin, scale and flip so they line up.
		spriteBatch.Draw( mSprite.Asset, pos, SOURCE_RECTS[ zoomOffset + 3 ],
		                  mColor, mRotation + r, ORIGIN, zoom * mScale, flip, 0.0f );
		spriteBatch.Draw( mSprite.Asset, pos, SOURCE_RECTS[ ( zoomOffset ) + ( mDead ? 6 : mSleeping ? 9 : 0 ) ],
		                  Color.White, mRotation + r, ORIGIN, zoom * mScale, flip, 0.0f );
	}

	/**
	* Keeps going downwards if an obstacle does not appear below.
	* Assumes obstacle is set to INK or NO_EFFECT.
	*/
	private void fall()
	{
		// Landing returns to WALK without moving. The next due update runs walk, which then
		// handles whatever was landed on, such as lava or a gravity-invert pixel.
		Obstacle obstacle = getObstacleBelow();

		if ( obstacle == Obstacle.NONE )
		{
			fallOneStep();
		}
		else
		{
			mMode = Mode.WALK;

			checkForInkContact( obstacle );
		}
	}

	/// <summary>
	/// Advances one frame of the jump arc per call. mJumpIndex is raised first, so a jump starting
	/// at -1, 0 or 1 first reads entry 0, 1 or 2.
	/// </summary>
	private void jump()
	{
		mJumpIndex++;

		int deltaX = getJumpDeltaX();
		int deltaY = getJumpDeltaY();

		int newX = mPos.X + deltaX;
		int newY = mPos.Y + deltaY;
		Obstacle obstacle = mDoodle.getObstacle( newX, newY );

		if ( obstacle == Obstacle.NONE )
		{
			// Allow jumping up when a partial block is under a louse.
			if ( deltaX != 0 && deltaY != 0 )
			{
				// For a diagonal step, both orthogonal neighbours are also checked. A blocker in
				// either one is treated as blocking the whole step, so the louse cannot pass
				// between pixels that touch only at a corner.
				obstacle = mDoodle.getObstacle( mPos.X, mPos.Y + deltaY );
				if ( obstacle == Obstacle.NONE )
				{
					obstacle = mDoodle.getObstacle( mPos.X + deltaX, mPos.Y );
				}
			}
		}
		else if ( obstacle != Obstacle.LAVA && obstacle != Obstacle.GRAVITY_INVERT )
		{
			if ( mGravity == Gravity.DOWN )
			{
				// Allow jumping forward and to the side when an obstacle is above a louse.
				if ( deltaX == 0 && deltaY < 0 && mPos.X == mPosBeforeJump.X )
				{
					// A straight-up step blocked while still in the starting column becomes a
					// one-cell sideways step in the facing direction, which is then checked like
					// any other target.
					newX = mPos.X + ( mDir == Dir.LEFT ? -1 : 1 );
					newY = mPos.Y;
					obstacle = mDoodle.getObstacle( newX, newY );
				}
			}
			else
			{
				// Allow jumping forward and to the side when an obstacle is above a louse.
				if ( deltaX == 0 && deltaY > 0 && mPos.X == mPosBeforeJump.X )
				{
					// Same as above, with the horizontal sign mirrored and "up" meaning larger Y
					// under UP gravity.
					newX = mPos.X + ( mDir == Dir.RIGHT ? -1 : 1 );
					newY = mPos.Y;
					obstacle = mDoodle.getObstacle( newX, newY );
				}
			}
		}

		// Lava ends the jump with death; the mode no longer matters because dead lice stop moving.
		if ( obstacle == Obstacle.LAVA )
		{
			mDead = true;
		}
		else if ( obstacle == Obstacle.GRAVITY_INVERT )
		{
			// endGravityInvertJump already flips mDir, so flipping it again here leaves the facing
			// unchanged while gravity still flips.
			if ( mGravityInvertJump )
			{
				endGravityInvertJump();
				mDir = ( mDir == Dir.LEFT ? Dir.RIGHT : Dir.LEFT );
			}
			else
			{
				// Not yet in an invert jump: start one, which restarts the arc through startJump.
				invertGravity();
			}

			mLastContactWasInk = false;
		}
		else if ( obstacle != Obstacle.NONE )
		{
			// Any other blocker ends the jump. An invert jump completes its gravity flip here,
			// while a normal jump may turn the louse around.
			mMode = Mode.WALK;

			if ( mGravityInvertJump )
			{
				endGravityInvertJump();
			}
			else
			{
				// Check to turn around if a louse doesn't move.
				checkForTurnCondition();
			}

			checkForInkContact( obstacle );
		}
		else
		{
			setNewPos( newX, newY );

			if ( mGravityInvertJump )
			{
				// Invert jumps stop at index 18, where the draw spin reaches a half turn.
				if ( mJumpIndex == 18 )
				{
					endGravityInvertJump();
				}
			}
			else
			{
				// A normal jump that runs to the last table entry without being blocked returns to
				// walking.
				if ( mJumpIndex == MAX_JUMP_INDEX )
				{
					mMode = Mode.WALK;
				}
			}
		}
	}

	private void startJump()
	{
		// Recorded so jump() and checkForTurnCondition can tell whether the louse got past its
		// starting column.
		mPosBeforeJump = mPos;

		// HACK: Sometimes a louse gets stuck in one spot, alternating between
		// turning left and right, this will help even things out.
		mJumpIndex = mStartJumpIndex++;

		// Successive calls return 0, 1, -1, 0, 1, -1 and so on; -1 never indexes the tables
		// because jump() increments first.
		if ( mStartJumpIndex > 1 )
		{
			mStartJumpIndex = -1;
		}

		mMode = Mode.JUMP;
	}

	private void walk()
	{
		// Order matters: ground below is checked first, so a louse standing on lava or a gravity
		// pixel reacts before looking ahead.
		Obstacle obstacle = getObstacleBelow();

		if ( obstacle == Obstacle.LAVA )
		{
			mDead = true;
			return;
		}

		if ( obstacle == Obstacle.GRAVITY_INVERT )
		{
			invertGravity();

			mLastContactWasInk = false;
			return;
		}

		if ( obstacle == Obstacle.NONE )
		{
			// Always fall if there is nothing below a louse.
			mMode = Mode.FALL;
			return;
		}

		// Then the cell ahead in the walking direction, mirrored under UP gravity.
		obstacle = getObstacleInDir();

		if ( obstacle == Obstacle.LAVA )
		{
			mDead = true;
		}
		else if ( obstacle == Obstacle.GRAVITY_INVERT )
		{
			invertGravity();
			mLastContactWasInk = false;
		}

		if ( obstacle == Obstacle.NONE )
		{
			obstacle = getObstacleBelowInDir();

			// HACK: Sometimes, a louse gets stuck on a partial block, if this condition
			// happens too many times, let the louse drop from the block instead.
			if ( obstacle == Obstacle.NONE && mDropInsteadOfJumpGapCounter == 0 )
			{
				startJump();
				return;
			}

			// Reached on ground ahead, or at an edge the counter lets it step off. The louse notes
			// ink contact, takes one step and pauses 0.1 to 0.2 seconds. Past an edge, the next
			// walk finds nothing below and switches to FALL.
			checkForInkContact( obstacle );
			moveOneStepInDir();
			mNextMoveDelay = (float)( LiceGame.sRandom.NextDouble() * 0.1 + 0.1 ); // Pause before falling.

			if ( mDropInsteadOfJumpGapCounter > 0 )
			{
				mDropInsteadOfJumpGapCounter--;
			}
		}
		else
		{
			// Anything other than an empty cell ahead starts a jump that tries to get over it.
			startJump();
		}
	}

	/// <summary>
	/// Called every update while in TELEPORT. When the first animation ends, the louse is at the
	/// entry teleporter. It is placed on the buddy's grid cell and given a random direction. A
	/// second animation then moves it out by Range + 5 scene units to that side while spinning and
	/// growing from 0 to 1. When that one ends, mCurrentTeleporter is null and the louse walks
	/// again.
	/// </summary>
	private void teleport( float elapsedSeconds )
	{
		mTeleportAnimation.update( elapsedSeconds );

		// If the animation is done.
		if ( ! mTeleportAnimation.isRunning() )
		{
			if ( mCurrentTeleporter != null )
			{
				Vector2 buddyPos = mCurrentTeleporter.Buddy.Pos;

				// Complete teleport, set new position on grid.
				setPos( buddyPos.X / 3, buddyPos.Y / 3 );

				// HACK: Try to make louse unstuck by changing direction when teleporting.
				mDir = ( LiceGame.sRandom.NextDouble() < 0.5 ? Dir.LEFT : Dir.RIGHT );

				// Set new position for animation target.
				if ( mGravity == Gravity.DOWN )
				{
					// Under UP gravity the offset side is mirrored, matching the mirrored meaning
					// of mDir.
					buddyPos.X += ( mDir == Dir.LEFT ? -mCurrentTeleporter.Buddy.Range - 5.0f : mCurrentTeleporter.Buddy.Range + 5.0f );
				}
				else
				{
					buddyPos.X += ( mDir == Dir.RIGHT ? -mCurrentTeleporter.Buddy.Range - 5.0f : mCurrentTeleporter.Buddy.Range + 5.0f );
				}

				// Cleared before restarting, so the next finished animation takes the "done"
				// branch.
				mCurrentTeleporter = null;

				// Restart animations.
				( (MoveAnimation2D)mTeleportAnimation.get( 0 ) ).move( this, TELEPORT_DURATION, 1.0f, ( buddyPos / 3.0f ) );
				( (RotateAnimation2D)mTeleportAnimation.get( 1 ) ).rotateBy( this, TELEPORT_DURATION, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.TwoPi : MathHelper.TwoPi ) );
				( (UniformScaleAnimation)mTeleportAnimation.get( 2 ) ).scale( this, TELEPORT_DURATION, 1.0f, 0.0f, 1.0f );
				mTeleportAnimation.start();
			}
			else // Teleport is done.
			{
				mMode = Mode.WALK;
				// Resets what the rotation and scale animations left behind.
				Rotation = 0.0f;
				Scale = 1.0f; // HACK: Scale animation isn't as accurate as the old formula.
			}
		}

		// No walking.
		mNextMoveDelay = 0.0f;
	}

	/// <summary>
	/// Begins the first half over TELEPORT_DURATION. The louse moves to the teleporter's scene
	/// position divided by 3, makes one full spin in the facing direction and scales from 1 to 0.
	/// </summary>
	private void startTeleport( Teleporter teleporter )
	{
		mCurrentTeleporter = teleporter;

		// If first teleport.
		if ( mTeleportAnimation == null )
		{
			mTeleportAnimation = new AnimationContainer();
			mTeleportAnimation.add( new MoveAnimation2D() );
			mTeleportAnimation.add( new RotateAnimation2D() );
			mTeleportAnimation.add( new UniformScaleAnimation() );
		}

		( (MoveAnimation2D)mTeleportAnimation.get( 0 ) ).move( this, TELEPORT_DURATION, 1.0f, teleporter.Pos / 3.0f );
		( (RotateAnimation2D)mTeleportAnimation.get( 1 ) ).rotateBy( this, TELEPORT_DURATION, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.TwoPi : MathHelper.TwoPi ) );
		( (UniformScaleAnimation)mTeleportAnimation.get( 2 ) ).scale( this, TELEPORT_DURATION, 1.0f, 1.0f, 0.0f );
		mTeleportAnimation.start();

		// No walking.
		mNextMoveDelay = 0.0f;

		// From now on complexUpdate routes through teleport() and skips teleporter checks until
		// the mode returns to WALK.
		mMode = Mode.TELEPORT;

		mDoodle.playLimitedLouseSound( "Teleport", mPos.X );
	}

	/**
	* Checks for the turn conditional.
	*/
	private void checkForTurnCondition()
	{
		// Only a jump blocked before leaving its starting column counts as a turn. Each direction
		// remembers its last turn cell. Turning again from that cell raises that side's count;
		// otherwise the count resets and the cell is stored. The louse then faces the other way.
		if ( ( mGravity == Gravity.DOWN || mGravity == Gravity.UP ) && mPos.X == mPosBeforeJump.X )
		{
			if ( mDir == Dir.LEFT )
			{
				if ( mLeftTurnPos == mPosBeforeJump )
				{
					mLeftSameSpotTurnCount++;
					checkForStuckCondition();
				}
				else
				{
					mLeftSameSpotTurnCount = 0;
					mLeftTurnPos = mPosBeforeJump;
				}

				mDir = Dir.RIGHT;
			}
			else
			{
				if ( mRightTurnPos == mPosBeforeJump )
				{
					mRightSameSpotTurnCount++;
					checkForStuckCondition();
				}
				else
				{
					mRightSameSpotTurnCount = 0;
					mRightTurnPos = mPosBeforeJump;
				}

				mRightTurnPos = mPosBeforeJump;
				mDir = Dir.LEFT;
			}
		}
	}

	private void checkForStuckCondition()
	{
		// Stuck means both sides have turned from the same cell at least three times, the two
		// cells are at most 12 columns apart, and no countdown is running. For example, turn cells
		// at x 40 and x 48 with counts 3 and 3 set the counter to 5, letting the next 5 forward
		// steps drop off edges instead of jumping.
		if ( mLeftSameSpotTurnCount >= 3 && mRightSameSpotTurnCount >= 3 && mDropInsteadOfJumpGapCounter == 0 && Math.Abs( mLeftTurnPos.X - mRightTurnPos.X ) <= 12 )
		{
			mDropInsteadOfJumpGapCounter = 5;
		}
	}

	private void checkForInkContact( Obstacle obstacle )
	{
		// Any non-ink contact clears mLastContactWasInk, so the sound can play again once the
		// louse has left ink and the cooldown has run out.
		if ( obstacle == Obstacle.INK )
		{
			if ( ! mLastContactWasInk && mWaitUntilNextSound <= 0.0f )
			{
				mDoodle.playLimitedLouseSound( "Touch Ink", mPos.X );
				mWaitUntilNextSound = sWaitUntilNextSoundDuration;
			}

			mLastContactWasInk = true;
		}
		else
		{
			mLastContactWasInk = false;
		}
	}

	/// <summary>
	/// Every grid move goes through here. The old cell is restored first; if the louse was on a
	/// target color, the doodle's target count drops and the step cannot count as a first visit.
	/// Then the louse is drawn at the new cell, and mBackground takes the returned pixel color.
	/// </summary>
	private void setNewPos( int x, int y )
	{
		mDoodle.removeLouseAt( mPos, mBackground );

		bool isFirstTimeInTarget = ( ! mWasInTarget );
		if ( DoodleBase.isTargetColor( mBackground ) )
		{
			mDoodle.removeLouseFromTarget();

			isFirstTimeInTarget = false;
		}

		mPos.X = x;
		mPos.Y = y;

		mBackground = mDoodle.setLouseAt( mPos );

		if ( mSpearParticles != null )
		{
			// Scene coordinates are 3 times grid coordinates; existing particle sources follow the
			// louse.
			mSpearParticles.setPos( x * 3, y * 3 );
		}

		if ( mFlowerParticles != null )
		{
			mFlowerParticles.setPos( x * 3, y * 3 );
		}

		// If a louse steps on a new object.
		if ( mBackground == DoodleBase.LOUSE_ON_WHITE )
		{
			// When the cell already showed a louse color, the color to restore on leaving is
			// mapped back to the underlying canvas color.
			mBackground = DoodleBase.CANVAS_WHITE;
		}
		else if ( mBackground == DoodleBase.LOUSE_ON_CYAN )
		{
			mBackground = DoodleBase.NO_DRAW_CYAN;
		}
		else if ( DoodleBase.isTargetColor( mBackground ) )
		{
			if ( mBackground == DoodleBase.LOUSE_ON_HONEY )
			{
				mBackground = DoodleBase.TARGET_YELLOW;
			}

			// The doodle counts lice on targets: every step onto a target adds one, and every step
			// off one removes one in the block above.
			mDoodle.addLouseToTarget();

			// The effects fire once per init, because the flag stays set until initStandard clears
			// it.
			if ( isFirstTimeInTarget )
			{
				mWasInTarget = true;

				mDoodle.playLimitedLouseSound( "Jump Into Honey", mPos.X );

				// Special animation for funneling into honey.
				mLouseRotateAnimation = new RotateAnimation2D();
				mLouseRotateAnimation.rotateBy( this, 0.2f, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.TwoPi : MathHelper.TwoPi ) );

				Vector2 pos = new Vector2( mPos.X * 3, mPos.Y * 3 );
				// Particle effects use a different sheet from the louse sprite.
				SafeTexture2D texture = SafeTexture2D.get( "Images/Pen With Ink Window", mMyGame.Content );

				// The sources register themselves in the doodle's source list; the louse keeps
				// them only to move them in later setNewPos calls.
				mSpearParticles = new SpearParticleSource( pos, mDoodle.ParticleSources,
				                                          new SpearParticleSpawner( SPEAR_PARTICLE_COLORS_HONEY, texture, mDoodle.ParticleContainer ) );
				mFlowerParticles = new FlowerParticleSource( pos, mDoodle.ParticleSources,
				                                            new FlowerParticleSpawner( FLOWER_PARTICLE_COLORS_HONEY, texture, mDoodle.ParticleContainer, mGravity ) );
			}
		}
		else if ( mBlueLouse && DoodleBase.isSecretColor( mBackground ) )
		{
			// Only a blue louse on a doodle whose Index is above 0 solves a secret, and only while
			// SecretSolvedThisTime is still false.
			int index = mDoodle.Index;
			if ( index > 0 && ! ( (Doodle)mDoodle ).SecretSolvedThisTime )
			{
				( (Doodle)mDoodle ).SecretSolvedThisTime = true;

				mDoodle.playLouseSound( "Jump Into Honey", mPos.X );
				mMyGame.SoundBank.PlayCue( "Level Win" );

				// Special animation for funneling into the secret.
				mLouseRotateAnimation = new RotateAnimation2D();
				mLouseRotateAnimation.rotateBy( this, 0.2f, 1.0f, 0.0f, ( mDir == Dir.LEFT ? -MathHelper.TwoPi : MathHelper.TwoPi ) );

				// The level select is told only when the save game does not already list this
				// secret.
				if ( ! mMyGame.SaveGame.isSecretSolved( index ) )
				{
					mMyGame.LevelSelect.secretSolved( mDoodle.Index );
				}

				Vector2 pos = new Vector2( mPos.X * 3, mPos.Y * 3 );
				SafeTexture2D texture = SafeTexture2D.get( "Images/Pen With Ink Window", mMyGame.Content );

				mSpearParticles = new SpearParticleSource( pos, mDoodle.ParticleSources,
				                                          new SpearParticleSpawner( PARTICLE_COLORS_SECRET, texture, mDoodle.ParticleContainer ) );
				mFlowerParticles = new FlowerParticleSource( pos, mDoodle.ParticleSources,
				                                            new FlowerParticleSpawner( PARTICLE_COLORS_SECRET, texture, mDoodle.ParticleContainer, mGravity ) );
			}
		}
	}

	/// <summary>
	/// "Below" follows the current gravity: +1 row when DOWN, -1 when UP. getObstacleInDir and
	/// getObstacleBelowInDir mirror the horizontal step the same way.
	/// </summary>
	private Obstacle getObstacleBelow()
	{
		if ( mGravity == Gravity.DOWN )
		{
			return mDoodle.getObstacle( mPos.X, mPos.Y + 1 );
		}

		return mDoodle.getObstacle( mPos.X, mPos.Y - 1 );
	}

	private Obstacle getObstacleInDir()
	{
		if ( mGravity == Gravity.DOWN )
		{
			return mDoodle.getObstacle( mPos.X + ( mDir == Dir.LEFT ? -1 : 1 ), mPos.Y );
		}

		return mDoodle.getObstacle( mPos.X + ( mDir == Dir.RIGHT ? -1 : 1 ), mPos.Y );
	}

	private Obstacle getObstacleBelowInDir()
	{
		if ( mGravity == Gravity.DOWN )
		{
			return mDoodle.getObstacle( mPos.X + ( mDir == Dir.LEFT ? -1 : 1 ), mPos.Y + 1 );
		}

		return mDoodle.getObstacle( mPos.X + ( mDir == Dir.RIGHT ? -1 : 1 ), mPos.Y - 1 );
	}

	/// <summary>
	/// Steps use the same mirroring as the obstacle checks, so the louse moves into exactly the
	/// cell it checked.
	/// </summary>
	private void moveOneStepInDir()
	{
		if ( mGravity == Gravity.DOWN )
		{
			setNewPos( mPos.X + ( mDir == Dir.LEFT ? -1 : 1 ), mPos.Y );
		}
		else
		{
			setNewPos( mPos.X + ( mDir == Dir.RIGHT ? -1 : 1 ), mPos.Y );
		}
	}

	private void fallOneStep()
	{
		if ( mGravity == Gravity.DOWN )
		{
			setNewPos( mPos.X, mPos.Y + 1 );
		}
		else
		{
			setNewPos( mPos.X, mPos.Y - 1 );
		}
	}

	/// <summary>
	/// mJumpIndex must lie in 0 to 36; jump() keeps it there by ending at MAX_JUMP_INDEX or 18.
	/// </summary>
	private int getJumpDeltaX()
	{
		if ( mGravity == Gravity.DOWN )
		{
			return ( mDir == Dir.LEFT ? -JUMP_X[ mJumpIndex ] : JUMP_X[ mJumpIndex ] );
		}

		return ( mDir == Dir.RIGHT ? -JUMP_X[ mJumpIndex ] : JUMP_X[ mJumpIndex ] );
	}

	private int getJumpDeltaY()
	{
		if ( mGravity == Gravity.DOWN )
		{
			return JUMP_Y[ mJumpIndex ];
		}

		return -JUMP_Y[ mJumpIndex ];
	}

	/**
	* This is a short term gravity invert, not a permanent invert.
	*/
	private void invertGravity()
	{
		// Gravity itself is not changed yet. The louse first jumps with the old gravity, and
		// endGravityInvertJump flips it when the jump is blocked or reaches index 18.
		mGravityInvertJump = true;

		mDoodle.playLimitedLouseSound( "Gravity Invert", mPos.X );
		startJump();
	}

	/// <summary>
	/// Gravity and mDir flip together, so the louse keeps moving the same way on screen. For
	/// example, DOWN and RIGHT step +1, and UP and LEFT also step +1.
	/// </summary>
	private void endGravityInvertJump()
	{
		mGravityInvertJump = false;
		mMode = Mode.WALK;
		mGravity = ( mGravity == Gravity.DOWN ? Gravity.UP : Gravity.DOWN );
		mDir = ( mDir == Dir.LEFT ? Dir.RIGHT : Dir.LEFT );
	}

	/* MoveAnimationTarget2D members. */
	public void setPos( float x, float y )
	{
		// Truncates float coordinates to a grid cell and moves there through setNewPos. As the
		// MoveAnimationTarget2D entry point, animated moves therefore also update the doodle
		// pixels and target bookkeeping.
		setNewPos( (int)x, (int)y );
	}

	public void setDoodleWasRotated()
	{
		// Flips gravity and mDir and returns to WALK just as a finished invert jump does, whether
		// or not one was running.
		endGravityInvertJump();
	}

	/**
	* Returns a louse, either from a recycled collection or via the constructor.
	*/
	public static Louse getLouse( Point pos, Color background, LiceGame myGame )
	{
		// A louse made this way is never blue; callers set BlueLouse afterwards when needed.
		Louse louse = getLouse( myGame );
		louse.init( pos, background, false );
		return louse;
	}

	public static Louse getLouse( TypedReader reader, LiceGame myGame )
	{
		Louse louse = getLouse( myGame );
		// The reader must be positioned at data written by save.
		louse.init( reader );
		return louse;
	}

	/// <summary>
	/// Takes the most recently recycled louse, or constructs one bound to myGame.Doodle. A recycled
	/// louse keeps the game and doodle it was built with. Every louse returned is added to
	/// sActiveLice.
	/// </summary>
	private static Louse getLouse( LiceGame myGame )
	{
		// If there are recycled lice available.
		Louse louse;
		if ( sInactiveLice.Count > 0 )
		{
			// Pull a louse out of the recycled louse list.
			int i = sInactiveLice.Count - 1;
			louse = sInactiveLice[ i ];
			sInactiveLice.RemoveAt( i );
		}
		else
		{
			// Make a new louse, there are no more recycled ones.
			louse = new Louse( myGame, myGame.Doodle );
		}

		// Add louse to active list.
		sActiveLice.Add( louse );

		return louse;
	}

	/**
	* Recycles all lice.
	*/
	public static void recycleLice()
	{
		// Returns every handed-out louse to the pool at once. Callers must stop using these
		// instances, because later getLouse calls re-init them and hand them out again.
		sInactiveLice.AddRange( sActiveLice );
		sActiveLice.Clear();
	}
}
}

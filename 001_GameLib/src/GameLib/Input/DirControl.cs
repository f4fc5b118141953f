/*
 * Turns keyboard state from the cursor keys, WASD or both into direction values, with a repeat
 * delay so a held key reports again only once per wait period. getControl hands out one cached
 * instance per Ctrl value. Each getStickDirection method reads keys through the static per-layout
 * helpers, which check diagonals before single keys, and passes the result to getDirection. That
 * method owns the repeat state: mDirection plus the inherited mSecondsSinceTrigger. Every caller
 * of the same instance therefore shares one timer.
 */
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameLib.Input
{
   public class DirControl : ControlBase
   {
      /// <summary>
      /// Bit values combine into diagonals, so isUp and the other tests accept straight and
      /// diagonal directions alike. UNCHANGED has its own bit and matches none of them.
      /// </summary>
      public enum Dir
      {
         NONE = 0,
         UP = 1,
         DOWN = 2,
         LEFT = 4,
         RIGHT = 8,
         UNCHANGED = 16,
         UP_RIGHT = UP | RIGHT,
         DOWN_RIGHT = DOWN | RIGHT,
         UP_LEFT = UP | LEFT,
         DOWN_LEFT = DOWN | LEFT,
      }
      /// <summary>
      /// Compared by equality, not as bits: ANY is its own value and means cursor keys first, then
      /// WASD.
      /// </summary>
      public enum Ctrl
      {
         CURSOR = 1,
         WASD = 2,
         ANY = 4,
      }

      private Ctrl mCtrl;
      /// <summary>
      /// The last direction getDirection accepted. While it is NONE, the next reading goes through
      /// at once.
      /// </summary>
      private DirControl.Dir mDirection;

      /// <summary>
      /// One instance per Ctrl value for the whole program, created the first time getControl asks
      /// for it.
      /// </summary>
      private static Dictionary<Ctrl, DirControl> sControls = new Dictionary<Ctrl, DirControl>();

      /// <summary>
      /// Private, so instances come only from getControl.
      /// </summary>
      private DirControl(Ctrl stick)
      {
         mCtrl = stick;
      }

      /// <summary>
      /// Overloads without a wait argument use the inherited default wait.
      /// </summary>
      public Dir getStickDirection8(KeyboardState keyboard, float elapsedSeconds)
      {
         return getStickDirection8(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER);
      }

      public Dir getStickDirection8(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         Dir direction = Dir.NONE;

         // Under ANY the cursor keys win; WASD is read only when the cursor keys give NONE.
         if (mCtrl == Ctrl.CURSOR || mCtrl == Ctrl.ANY)
         {
            direction = getCursorDirection8(keyboard);
         }
         if (direction == Dir.NONE)
         {
            if (mCtrl == Ctrl.WASD || mCtrl == Ctrl.ANY)
            {
               direction = getWASDDirection8(keyboard);
            }
         }
         
         // The raw direction goes through the repeat filter, so the caller may receive UNCHANGED
         // instead.
         return getDirection(direction, elapsedSeconds, minimumWaitSinceLastTrigger);
      }

      public Dir getStickDirection6(KeyboardState keyboard, float elapsedSeconds)
      {
         return getStickDirection6(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER);
      }

      /// <summary>
      /// Six-way: the four diagonals plus up and down. A lone left or right key yields NONE.
      /// </summary>
      public Dir getStickDirection6(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         Dir direction = Dir.NONE;

         if (mCtrl == Ctrl.CURSOR || mCtrl == Ctrl.ANY)
         {
            direction = getCursorDirection6(keyboard);
         }
         if (direction == Dir.NONE)
         {
            if (mCtrl == Ctrl.WASD || mCtrl == Ctrl.ANY)
            {
               direction = getWASDDirection6(keyboard);
            }
         }

         return getDirection(direction, elapsedSeconds, minimumWaitSinceLastTrigger);
      }

      public Dir getStickDirection4(KeyboardState keyboard, float elapsedSeconds)
      {
         return getStickDirection4(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER);
      }
      
      public Dir getStickDirection4(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         Dir direction = Dir.NONE;

         if (mCtrl == Ctrl.CURSOR || mCtrl == Ctrl.ANY)
         {
            direction = getCursorDirection4(keyboard);
         }
         if (direction == Dir.NONE)
         {
            if (mCtrl == Ctrl.WASD || mCtrl == Ctrl.ANY)
            {
               direction = getWASDDirection4(keyboard);
            }
         }
         
         return getDirection(direction, elapsedSeconds, minimumWaitSinceLastTrigger);
      }

      public Dir getStickDirection2UpDown(KeyboardState keyboard, float elapsedSeconds)
      {
         return getStickDirection2UpDown(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER);
      }

      public Dir getStickDirection2UpDown(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         Dir direction = Dir.NONE;

         if (mCtrl == Ctrl.CURSOR || mCtrl == Ctrl.ANY)
         {
            direction = getCursorDirection2UpDown(keyboard);
         }
         if (direction == Dir.NONE)
         {
            if (mCtrl == Ctrl.WASD || mCtrl == Ctrl.ANY)
            {
               direction = getWASDDirection2UpDown(keyboard);
            }
         }

         return getDirection(direction, elapsedSeconds, minimumWaitSinceLastTrigger);
      }

      public Dir getStickDirection2LeftRight(KeyboardState keyboard, float elapsedSeconds)
      {
         return getStickDirection2LeftRight(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER);
      }

      public Dir getStickDirection2LeftRight(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         Dir direction = Dir.NONE;

         if (mCtrl == Ctrl.CURSOR || mCtrl == Ctrl.ANY)
         {
            direction = getCursorDirection2LeftRight(keyboard);
         }
         if (direction == Dir.NONE)
         {
            if (mCtrl == Ctrl.WASD || mCtrl == Ctrl.ANY)
            {
               direction = getWASDDirection2LeftRight(keyboard);
            }
         }

         return getDirection(direction, elapsedSeconds, minimumWaitSinceLastTrigger);
      }

      /// <summary>
      /// Repeat filter. In the idle (NONE) state, any direction is returned at once and the timer
      /// restarts. Otherwise elapsed time builds up, and the new direction (the same one, NONE or
      /// another) is accepted only once the wait is reached; until then the result is UNCHANGED.
      /// Example: wait 0.5 and frames of 0.25 s with Up held give UP, UNCHANGED, UP, UNCHANGED, UP.
      /// </summary>
      private Dir getDirection(Dir direction, float elapsedSeconds, float minimumWaitSinceLastTrigger)
      {
         if (mDirection == Dir.NONE)
         {
            // While idle this branch runs on every call and keeps the timer at zero, so the first
            // press is never delayed.
            mSecondsSinceTrigger = 0;
            mDirection = direction;
            return mDirection;
         }
         else
         {
            // Each call adds its own elapsed time, so polling one instance more than once per
            // frame makes the wait run out sooner.
            mSecondsSinceTrigger += elapsedSeconds;

            if (mSecondsSinceTrigger >= minimumWaitSinceLastTrigger)
            {
               mSecondsSinceTrigger = 0;
               mDirection = direction;
               return mDirection;
            }
            else
            {
               // A key released during the wait is also reported as UNCHANGED; the NONE is
               // accepted only when the wait runs out.
               return Dir.UNCHANGED;
            }
         }
      }

      public static DirControl getControl(Ctrl stick)
      {
         DirControl control;
         if (!sControls.ContainsKey(stick))
         {
            control = new DirControl(stick);
            sControls.Add(stick, control);
         }
         else
         {
            control = sControls[stick];
         }
         return control;
      }

      /// <summary>
      /// Diagonals are tested in a fixed order, so Up, Down and Right together give UP_RIGHT.
      /// Without a diagonal pair the method falls back to the strict four-way check.
      /// </summary>
      public static Dir getCursorDirection8(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.UP_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.DOWN_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Left))
         {
            return Dir.UP_LEFT;
         }
         if (keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Left))
         {
            return Dir.DOWN_LEFT;
         }
         return getCursorDirection4(keyboard);
      }

      public static Dir getCursorDirection6(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.UP_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.DOWN_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Left))
         {
            return Dir.UP_LEFT;
         }
         if (keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Left))
         {
            return Dir.DOWN_LEFT;
         }
         return getCursorDirection2UpDown(keyboard);
      }
     
      /// <summary>
      /// Each direction needs exactly its own key down and the other three up. Two keys, such as Up
      /// with Right or Left with Right, give NONE here.
      /// </summary>
      public static Dir getCursorDirection4(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.UP;
         }
         if (!keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.DOWN;
         }
         if (!keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.LEFT;
         }
         if (!keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.RIGHT;
         }

         return Dir.NONE;
      }

      /// <summary>
      /// Same strict rule as four-way, but only for up and down; holding Left or Right as well
      /// gives NONE.
      /// </summary>
      public static Dir getCursorDirection2UpDown(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.UP;
         }
         if (!keyboard.IsKeyDown(Keys.Up) && keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.DOWN;
         }

         return Dir.NONE;
      }

      /// <summary>
      /// Holding Up or Down as well gives NONE.
      /// </summary>
      public static Dir getCursorDirection2LeftRight(KeyboardState keyboard)
      {
         if (!keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && keyboard.IsKeyDown(Keys.Left) && !keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.LEFT;
         }
         if (!keyboard.IsKeyDown(Keys.Up) && !keyboard.IsKeyDown(Keys.Down) && !keyboard.IsKeyDown(Keys.Left) && keyboard.IsKeyDown(Keys.Right))
         {
            return Dir.RIGHT;
         }

         return Dir.NONE;
      }

      /// <summary>
      /// Same logic as the cursor version, with W, A, S and D standing for up, left, down and
      /// right.
      /// </summary>
      public static Dir getWASDDirection8(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.UP_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.DOWN_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.A))
         {
            return Dir.UP_LEFT;
         }
         if (keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.A))
         {
            return Dir.DOWN_LEFT;
         }
         return getWASDDirection4(keyboard);
      }

      /// <summary>
      /// Six-way for WASD: a lone A or D gives NONE.
      /// </summary>
      public static Dir getWASDDirection6(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.UP_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.DOWN_RIGHT;
         }
         if (keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.A))
         {
            return Dir.UP_LEFT;
         }
         if (keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.A))
         {
            return Dir.DOWN_LEFT;
         }
         return getWASDDirection2UpDown(keyboard);
      }

      public static Dir getWASDDirection4(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.UP;
         }
         if (!keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.DOWN;
         }
         if (!keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.LEFT;
         }
         if (!keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.RIGHT;
         }

         return Dir.NONE;
      }

      public static Dir getWASDDirection2UpDown(KeyboardState keyboard)
      {
         if (keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.UP;
         }
         if (!keyboard.IsKeyDown(Keys.W) && keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.DOWN;
         }

         return Dir.NONE;
      }

      public static Dir getWASDDirection2LeftRight(KeyboardState keyboard)
      {
         if (!keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && keyboard.IsKeyDown(Keys.A) && !keyboard.IsKeyDown(Keys.D))
         {
            return Dir.LEFT;
         }
         if (!keyboard.IsKeyDown(Keys.W) && !keyboard.IsKeyDown(Keys.S) && !keyboard.IsKeyDown(Keys.A) && keyboard.IsKeyDown(Keys.D))
         {
            return Dir.RIGHT;
         }

         return Dir.NONE;
      }

      /// <summary>
      /// Bit test, so it is true for UP, UP_RIGHT and UP_LEFT and false for NONE and UNCHANGED.
      /// </summary>
      public static bool isUp(DirControl.Dir dir)
      {
         return (dir & Dir.UP) > 0;
      }

      public static bool isDown(DirControl.Dir dir)
      {
         return (dir & Dir.DOWN) > 0;
      }

      public static bool isLeft(DirControl.Dir dir)
      {
         return (dir & Dir.LEFT) > 0;
      }

      public static bool isRight(DirControl.Dir dir)
      {
         return (dir & Dir.RIGHT) > 0;
      }
   }
}

/*
 * Keeps a list of animations behind one lock and passes start, stop and update on to each of them
 * in list order. The list is created on the first add. Every member takes SYNC, so adding or
 * removing from another thread cannot change the list while it is being iterated. clear drops the
 * list itself, so the methods with null checks then treat the container as empty, and the ones
 * that take an index need a later add first.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;


namespace GameLib.Animation {
	public class AnimationContainer : IAnimation {
		private Object SYNC = new Object();
		private List<AnimationBase> mAnimations;


		public AnimationBase add(AnimationBase animation) {
			lock(SYNC) {
				if(mAnimations == null) mAnimations = new List<AnimationBase>();
				mAnimations.Add(animation);
				return animation;
			}
		}
		public void remove(AnimationBase animation) {
			lock(SYNC) {
				if(mAnimations != null) mAnimations.Remove(animation);
			}
		}
		public void removeAt(int index) {
			lock(SYNC) {
				mAnimations.RemoveAt(index);
			}
		}
		public void removeType(Type type) {
			int c;
			lock(SYNC) {
				if(mAnimations != null) {
					// Walks from the end so each RemoveAt does not shift the entries that are
					// still to be checked.
					for(c = mAnimations.Count - 1; c >= 0; c--) {
						// Matches the exact runtime type, so instances of subclasses of type are
						// kept.
						if(mAnimations[c].GetType() == type) mAnimations.RemoveAt(c);
					}
				}
			}
		}
		public void clear() {
			lock(SYNC) {
				mAnimations = null;
			}
		}
		public void clearInactive() {
			int c;
			lock(SYNC) {
				if(mAnimations != null) {
					for(c = mAnimations.Count - 1; c >= 0; c--) {
						if(!mAnimations[c].isRunning()) mAnimations.RemoveAt(c);
					}
				}
			}
		}

		public void start() {
			lock(SYNC) {
				if(mAnimations != null) {
					for(int c = 0; c < mAnimations.Count; c++) mAnimations[c].start();
				}
			}
		}
		public void stop() {
			lock(SYNC) {
				if(mAnimations != null) {
					for(int c = 0; c < mAnimations.Count; c++) mAnimations[c].stop();
				}
			}
		}
		public void update(float elapsedSeconds) {
			lock(SYNC) {
				if(mAnimations != null) {
					for(int c = 0; c < mAnimations.Count; c++) mAnimations[c].update(elapsedSeconds);
				}
			}
		}

		public bool hasAnimations() {
			bool hasAnims = false;
			lock(SYNC) { hasAnims = mAnimations != null && mAnimations.Count > 0; }
			return hasAnims;
		}
		/// <summary>
		/// Returns true as soon as one animation runs, and false for an empty or cleared container.
		/// </summary>
		public bool isRunning() {
			lock(SYNC) {
				if(mAnimations != null) {
					for(int c = 0; c < mAnimations.Count; c++) {
						if(mAnimations[c].isRunning()) return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// The index-based accessors below do no null or range check and rely on the indexer of the
		/// list.
		/// </summary>
		public bool isRunning(int index) {
			bool isRunning;
			lock(SYNC) { isRunning = mAnimations[index].isRunning(); }
			return isRunning;
		}
		public float getTotalProgress(int index) {
			float progress;
			lock(SYNC) { progress = mAnimations[index].getTotalProgress(); }
			return progress;
		}
		public float getDuration(int index) {
			float Duration;
			lock(SYNC) { Duration = mAnimations[index].Duration; }
			return Duration;
		}
		
		public AnimationBase get(int index) {
			AnimationBase anim;
			lock(SYNC) {  anim = mAnimations[index];  }
			return anim;
		}
		public AnimationBase getLast() {
			AnimationBase lastAnimation;
			lock(SYNC) {
				// Needs at least one animation, because with Count 0 the index is -1.
				lastAnimation = mAnimations[mAnimations.Count - 1];
			}
			return lastAnimation;
		}
		public int getCount() {
			int count;
			lock(SYNC) { count = mAnimations != null ? mAnimations.Count : 0; }
			return count;
		}
	}
}

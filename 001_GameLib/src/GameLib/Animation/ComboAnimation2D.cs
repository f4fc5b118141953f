/*
 * Groups several animations so they start, stop and advance together, without using any keyframes
 * of its own. update checks only this object's running flag and then passes the same elapsed time
 * to every child. Each child keeps its own timing, looping and end delegate.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameLib.Animation {
    public class ComboAnimation2D : AnimationBase {
        private List<AnimationBase> mAnimations;

        public ComboAnimation2D() {
            mAnimations = new List<AnimationBase>();
        }

        public void addAnimation(AnimationBase animation) {
            mAnimations.Add(animation);
        }

        public override void update(float elapsedSeconds) {
            if (!mRunning) {
                return;
            }

            // Children are updated in the order they were added.
            foreach (AnimationBase animation in mAnimations) {
                animation.update(elapsedSeconds);
            }
        }
        
        public override void start() {
            base.start();

            foreach (AnimationBase animation in mAnimations) {
                animation.start();
            }
        }
        
        public override void stop() {
            base.stop();

            foreach (AnimationBase animation in mAnimations) {
                animation.stop();
            }
        }

        protected override void updateAnimation(float totalProgress, float frameProgress) {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}

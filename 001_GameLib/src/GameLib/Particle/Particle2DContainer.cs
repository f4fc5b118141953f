/*
 * Tracks the particles active in one container and recycles finished ones through a free list
 * shared by every container. update advances every active particle, while draw renders the active
 * ones and moves inactive ones to the shared free list, so finished particles are reclaimed only
 * when draw runs. activateParticle reuses a pooled particle first and creates a new one only while
 * this container holds fewer than sMaxParticleCount active particles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Animation;

namespace GameLib.Particle {
  public class Particle2DContainer {
    private List<Particle2D> mActiveParticles;
    /// <summary>
    /// Static, so particles freed by one container can be handed out by another.
    /// </summary>
    private static List<Particle2D> sInactiveParticles = new List<Particle2D>();

    public static int sMaxParticleCount = 3500;

    public Particle2DContainer(GameBase myGame) {
      mActiveParticles = new List<Particle2D>();
    }

    public void reset() {
      sInactiveParticles.AddRange(mActiveParticles);
      mActiveParticles.Clear();
    }

    public void update(float elapsedSeconds) {
      foreach (Particle2D particle2D in mActiveParticles) {
        particle2D.update(elapsedSeconds);
      }
    }

    public void draw(SpriteBatch spriteBatch) {
      int i = 0;

      // i advances only when the particle is kept, because RemoveAt shifts the next particle into
      // slot i.
      while (i < mActiveParticles.Count) {
        Particle2D particle2D = mActiveParticles[i];

        if (particle2D.isActive()) {
          particle2D.draw(spriteBatch);
          i++;
        } else {
          mActiveParticles.RemoveAt(i);
          sInactiveParticles.Add(particle2D);
        }
      }
    }

    /// <summary>
    /// Returns null when the pool is empty and the active list already holds sMaxParticleCount
    /// particles. A reused particle is returned as it was left; this method does not reinitialize
    /// it.
    /// </summary>
    public Particle2D activateParticle() {
      Particle2D result = null;

      if (sInactiveParticles.Count > 0) {
        result = sInactiveParticles[0];
        sInactiveParticles.RemoveAt(0);
        mActiveParticles.Add(result);
      } else if (mActiveParticles.Count < sMaxParticleCount) {
        result = new Particle2D();
        mActiveParticles.Add(result);
      }

      return result;
    }

    public bool hasActiveParticles() {
      return mActiveParticles.Count > 0;
    }
  }
}

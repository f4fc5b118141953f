/*
 * Keeps a list of particle sources and passes each frame's elapsed seconds to every source in it;
 * sources are added and removed by reference, and reset empties the list.
 */
using System.Collections.Generic;

namespace GameLib.Particle
{
    public class Particle2DSourceList
    {
        #region Fields

        private List<Particle2DSource> mParticleSources;

        #endregion

        #region Construction
        
        public Particle2DSourceList()
        {
            mParticleSources = new List<Particle2DSource>();
        }

        #endregion

        #region Methods

        public void update(float elapsedSeconds)
        {
            // Walking from the last index down means that if an entry is removed during its own
            // update, the next entry is not skipped.
            for(int i = mParticleSources.Count - 1; i >= 0; --i)
            {
                mParticleSources[i].update(elapsedSeconds);
            }
        }

        public void reset()
        {
            mParticleSources.Clear();
        }

        public void add(Particle2DSource source)
        {
            mParticleSources.Add(source);
        }

        public void remove(Particle2DSource source)
        {
            mParticleSources.Remove(source);
        }

        #endregion
    }
}

// Stand-in for XNA Framework 3.1: EffectTechnique, EffectTechniqueCollection, EffectPass and
// EffectPassCollection. Every technique has one pass; passes draw nothing.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPass
    {
        /// <summary>
        /// Does nothing here, whereas XNA's Begin applies the pass's states and shaders to the
        /// device.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> passes = new List<EffectPass>();

        internal EffectPassCollection()
        {
            // Every technique gets this one pass, whatever the effect, whereas XNA fills the
            // passes from the compiled effect.
            passes.Add(new EffectPass());
        }

        public EffectPass this[int index]
        {
            get { return passes[index]; }
        }

        public int Count
        {
            get { return passes.Count; }
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return passes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection();
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public class EffectTechniqueCollection
    {
        private readonly List<EffectTechnique> techniques = new List<EffectTechnique>();

        internal EffectTechniqueCollection()
        {
            techniques.Add(new EffectTechnique());
        }

        public EffectTechnique this[int index]
        {
            get { return techniques[index]; }
        }
    }
}

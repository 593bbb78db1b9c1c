// Stand-in for XNA Framework 3.1: SamplerState and the device's SamplerStateCollection.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SamplerState
    {
        /// <summary>
        /// Starts at 0, which is not a member, whereas XNA's sampler starts at Wrap.
        /// </summary>
        public TextureAddressMode AddressU { get; set; }
        public TextureAddressMode AddressV { get; set; }
    }

    public class SamplerStateCollection
    {
        private readonly List<SamplerState> states = new List<SamplerState>();

        internal SamplerStateCollection()
        {
            for (int i = 0; i < 16; i++)
                states.Add(new SamplerState());
        }

        public SamplerState this[int index]
        {
            get { return states[index]; }
        }
    }
}

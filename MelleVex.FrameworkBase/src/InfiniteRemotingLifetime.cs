/*
 * Base class whose null lease from InitializeLifetimeService keeps remoted instances from
 * expiring.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace MelleVex.FrameworkBase
{
    public class InfiniteRemotingLifetime : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

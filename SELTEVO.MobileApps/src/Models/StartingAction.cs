/*
 * Plain field container for an action, an OccId and a Complite flag.
 */
using System;

namespace SELTEVO.MobileApps.Models
{
    public class StartingAction
    {
        public string Action;
        public int OccId;
        public bool Complite;
    }
}

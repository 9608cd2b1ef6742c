/*
 * Groups a sequence of chat messages under a single creation date.
 */
using System;
using System.Collections.Generic;
using ApiClasses.Piramida;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class DialogDayViewModel
    {
        public DateTime CreateDate { get; set; }
        public IEnumerable<ChatMessage> Messages { get; set; }
    }
}

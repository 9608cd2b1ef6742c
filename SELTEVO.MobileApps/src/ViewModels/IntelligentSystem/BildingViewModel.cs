/*
 * Builds a view model for one building-level meter point. It keeps that point's id and caption,
 * and wraps each child meter point in a MetterPointViewModel that shares the same client, API,
 * scale setting and parameter descriptions. The first child is selected during construction, and
 * selecting any child makes it load.
 */
using ApiClasses.Piramida;
using SELTEVO.MobileApps.Services;

using System.Collections.Generic;
using System.Linq;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
    public class BildingViewModel : BaseViewModel
    {
        private readonly AbonentClientApi client;
        private readonly Api api;
        private readonly ScaleSetting scaleSetting;
        private readonly MetterPoint baseMetterPoint;

        public MetterPointViewModel[] MetterPoints { get => metterPoints; }
        private readonly MetterPointViewModel[] metterPoints;

        public MetterPointViewModel SelectMetterPoint
        {
            get => selectMetterPoint;
            set
            {
                // The child's Load runs on every assignment, even when the same item is assigned
                // again. Assigning null clears the selection without loading anything.
                SetProperty(ref selectMetterPoint, value);
                value?.Load();
            }
        }
        private MetterPointViewModel selectMetterPoint;





        public int Id => baseMetterPoint.id;
        public string Caption => baseMetterPoint.caption;




        public BildingViewModel(AbonentClientApi client, Api api, ScaleSetting scaleSetting,
            ParamertDescription[] paramertDescription,
            IEnumerable<ParamertDescription> flowDirection,
            MetterPoint baseMetterPoint, MetterPoint[] metterPoints)
        {
            this.client = client;
            this.api = api;
            this.scaleSetting = scaleSetting;
            this.baseMetterPoint = baseMetterPoint;

            // One child view model is made per input meter point, kept in input order.
            this.metterPoints = (from m in metterPoints
                                 select new MetterPointViewModel(client, api,
                       scaleSetting, paramertDescription, flowDirection,
                       m)).ToArray();

            SelectMetterPoint = MetterPoints?.FirstOrDefault();
        }
    }
}

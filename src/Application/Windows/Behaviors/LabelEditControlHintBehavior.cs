/*
 * Shows the "select" hint when the label already holds at least one object of the active tab's
 * exact runtime type and none of those objects is among the label object service's current
 * objects. The text comes from a "Select" resource key. The base behavior sets LabelObject from
 * the tab-changed event before this check runs.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Application.Windows.Behaviors
{
    public class LabelEditControlHintBehavior : BaseHintBehavior
    {


        private const string HINTNAME = "LabelEditControlHint";

        protected override bool BubbleShouldDisplay
        {
            get
            {
                if (!base.BubbleShouldDisplay) return false;

                // Collects every object on the label whose runtime type exactly matches the active
                // tab's object.
                List<ILabelObject> addedTypes = new List<ILabelObject>();
                foreach (ILabelObject obj in LabelService.CurrentLabel.LayoutManager.LabelObjects)
                {
                    if (LabelObject.GetType().Equals(obj.GetType()))
                    {
                        addedTypes.Add(obj);
                    }
                }

                // An empty match list yields false. For example, two matching text objects with
                // neither current gives true, while one of them being current, or no match at all,
                // gives false.
                bool shouldShow = addedTypes.Count > 0;
                foreach (ILabelObject obj in addedTypes)
                {
                    if (LabelObjectService.CurrentLabelObjects.Contains(obj))
                    {
                        shouldShow = false;
                        break;
                    }
                }


                return shouldShow;
            }
        }

        protected override HintToken HintToken
        {
            get
            {
                HintToken token = new HintToken();
                token.Name = HINTNAME;
                return token;
            }
        }

        protected override string DetermineStringContent(ILabelObject labelObject)
        {
            string prefix = "Select";
            return DetermineStringContent(labelObject, prefix);
        }
    }
}

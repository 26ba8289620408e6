/*
 * Shows the "add" hint only when the current label has no object of the same runtime type as the
 * one whose tab just became active. The bubble text comes from an "Add" resource key. The base
 * behavior sets LabelObject from the tab-changed event before it reads the display check and the
 * text.
 */
using System;
using System.Windows;

using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Application.Windows.Behaviors
{
    public class AddButtonHintBehavior : BaseHintBehavior
    {
        private const string HINTNAME = "AddButtonHint";

        protected override bool BubbleShouldDisplay
        {
            get
            {
                // The help service gets the first say, so a hint the user has turned off is never
                // shown, whatever the label holds.
                if (!base.BubbleShouldDisplay ) return false;
                bool shouldShow = true;
                foreach (ILabelObject obj in LabelService.CurrentLabel.LayoutManager.LabelObjects)
                {
                    // This compares exact runtime types, so an instance of a subclass does not
                    // count as a match. The first match is enough to suppress the hint.
                    if (LabelObject.GetType().Equals(obj.GetType()))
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
            string prefix = "Add";
            return DetermineStringContent(labelObject, prefix);
        }
    }
}

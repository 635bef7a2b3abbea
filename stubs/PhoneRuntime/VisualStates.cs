// Stand-in of Silverlight for Windows Phone: visual states (System.Windows). Going to a state begins its storyboard.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    public class VisualStateGroup : DependencyObject
    {
        private readonly List<VisualState> states = new List<VisualState>();
        public string Name { get; set; }
        public List<VisualState> States { get { return states; } }
    }

    public static class VisualStateManager
    {
        private const string GroupsKey = "VisualStateManager.VisualStateGroups";

        public static List<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = obj.Get<List<VisualStateGroup>>(null, GroupsKey);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.Set(groups, GroupsKey);
            }
            return groups;
        }

        /// <summary>Begins the storyboard of the state named in the control's root element.</summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // The useTransitions argument is ignored, and the storyboard of the group's previous
            // state is left running, whereas Silverlight applies the group's transitions when it
            // is true and stops the previous state's storyboard.
            var root = VisualTreeHelper.GetChildrenCount(control) > 0 ? VisualTreeHelper.GetChild(control, 0) as FrameworkElement : null;
            if (root == null)
                return false;
            foreach (var group in GetVisualStateGroups(root))
            {
                foreach (var state in group.States)
                {
                    if (state.Name == stateName)
                    {
                        if (state.Storyboard != null)
                            state.Storyboard.Begin();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}

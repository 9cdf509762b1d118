/*
 * Keeps the registered tabs acting as one exclusive group. Pressing any of them closes every other
 * one, then raises the coin and heart bars above the tab that has just moved itself to the front.
 */
using System.Collections.Generic;

namespace JalneRen
{
    public class TabManager
    {
        private List<Tab> _tabs = new List<Tab>();

        public TabManager()
        {
        }

        public void AddTab(Tab newTab)
        {
            _tabs.Add(newTab);

            // Adding the same tab twice puts it in the list twice and subscribes twice, so each
            // press runs the closing pass twice.
            newTab.TabPressed += (Tab a) =>
            {
                foreach (Tab tab in _tabs)
                {
                    if (tab != newTab)
                    {
                        tab.TabClosed();
                    }
                }
                CoinBar.instance.MoveToFront();
                HeartBar.instance.MoveToFront();
            };
        }

        public void UpdateContents()
        {
            foreach (Tab tab in _tabs)
            {
                tab.UpdateContents();
            }
        }

        /// <summary>
        /// Goes through TabButtonPressed, so a disabled tab is ignored and the same
        /// open-and-close-others path runs as for a real press.
        /// </summary>
        public void SwitchToTab(Tab newTab)
        {
            newTab.TabButtonPressed();
        }
    }
}

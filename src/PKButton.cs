/*
 * Turns a mouse press and then a release on its object into a click that each registered listener
 * receives with this button's buttonIndex, in the order the listeners were added; a release with
 * no press before it is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvmeTo
{
    /// <summary>
    /// A press then a release on this object tells every listener its buttonIndex.
    /// </summary>
    public class PKButton : MonoBehaviour
    {
        public int buttonIndex;

        public interface IPKButtonListener
        {
            void PKButton_Clicked(int buttonIndex);
        }

        private List<IPKButtonListener> listeners = new List<IPKButtonListener>();
        private bool pressed;

        public void addPKButtonListener(IPKButtonListener listener)
        {
            // Duplicates are not checked, so a listener added twice is called twice for each
            // click.
            listeners.Add(listener);
        }

        void OnMouseDown()
        {
            pressed = true;
        }

        void OnMouseUp()
        {
            if (!pressed)
            {
                return;
            }
            pressed = false;
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i].PKButton_Clicked(buttonIndex);
            }
        }
    }
}

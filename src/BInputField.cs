using UnityEngine;
using UnityEngine.UI;

namespace EvmeTo
{
    /// <summary>
    /// Input popup: OK (index 0) or Cancel (index 1) closes it and hands the typed text to the
    /// listener.
    /// </summary>
    public class BInputField : MonoBehaviour, PKButton.IPKButtonListener
    {
        public InputField inputField;
        public PKButton okButton, cancelButton;

        public interface IBInputFieldListener
        {
            void BInputField_ButtonClicked(string text, int buttonIndex);
        }
        private IBInputFieldListener inputFieldListener;

        public void addInputFieldListener(IBInputFieldListener inputFieldListener)
        {
            this.inputFieldListener = inputFieldListener;
        }

        // The popup starts inactive, so this runs when it is first shown.
        void Awake()
        {
            okButton.addPKButtonListener(this);
            cancelButton.addPKButtonListener(this);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void PKButton_Clicked(int buttonIndex)
        {
            gameObject.SetActive(false);
            if (inputFieldListener != null)
            {
                inputFieldListener.BInputField_ButtonClicked(inputField.text, buttonIndex);
            }
        }
    }
}

/*
 * Declares the two scroll-to-end operations that DirectManipulationWrapPanel implements.
 */
namespace hp.BRANEREX.UI.Controls
{
    interface IDirectManipulationPanel
    {
        void ScrollToTop();
        void ScrollToBottom();
    }
}

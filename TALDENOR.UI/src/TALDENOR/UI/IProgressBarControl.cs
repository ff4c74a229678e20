/*
 * Declares a progress display: progress updates with ref flags an implementation may set for the
 * caller, status text, an image, finishing and cancelling.
 */
namespace TALDENOR.UI
{
    interface IProgressBarControl
    {
        void UpdateProgress(double progress, ref bool continueNotification);
        void UpdateProgress(double progress, ref bool continueNotification, ref bool cancelSynchronization);
        void UpdateStatus(string status);

        void Finish(); 
        void Cancel(); 

        void CancelAll();
        void ShowFullProgress(bool transferCanceled);
        void SetImage(string imagePath);
        void ResetStatus();
    }
}

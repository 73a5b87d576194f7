// Stand-in of the Windows Phone platform: the phone's launchers and the camera chooser. Each
// leaves the app and comes back; the launchers show what the phone would open, and the camera, a
// device, hands back the picture file named by the environment variable CAMERA_PHOTO.
using System;
using System.IO;
using WindowsPhone;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public class PhotoResult : EventArgs
    {
        internal PhotoResult(TaskResult taskResult, Stream chosenPhoto)
        {
            TaskResult = taskResult;
            ChosenPhoto = chosenPhoto;
        }

        public TaskResult TaskResult { get; private set; }
        public Stream ChosenPhoto { get; private set; }
    }

    public class CameraCaptureTask
    {
        public event EventHandler<PhotoResult> Completed;

        /// <summary>
        /// With CAMERA_PHOTO set, the user takes that picture; without it, the user cancels.
        /// </summary>
        public void Show()
        {
            Host.Post(() => Host.LeaveAndComeBack("camera", () =>
            {
                string photo = Environment.GetEnvironmentVariable("CAMERA_PHOTO");
                PhotoResult result = string.IsNullOrEmpty(photo)
                    ? new PhotoResult(TaskResult.Cancel, null)
                    : new PhotoResult(TaskResult.OK, File.OpenRead(photo));
                if (Completed != null)
                {
                    Completed(this, result);
                }
            }));
        }
    }

    public class MarketplaceDetailTask
    {
        public void Show()
        {
            Host.Post(() => Host.LeaveAndComeBack("marketplace: the app's detail page", null));
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            Host.Post(() => Host.LeaveAndComeBack("marketplace: the app's review page", null));
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show()
        {
            Host.Post(() => Host.LeaveAndComeBack("mail to " + To + ", subject: " + Subject, null));
        }
    }
}

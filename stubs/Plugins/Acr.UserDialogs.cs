// Stand-in for Acr.UserDialogs: loading dialogs as readable state (no UI).
using System;
using System.Threading;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);
    }

    public class UserDialogs : IUserDialogs
    {
        int openCount;
        IProgressDialog shownLoading;

        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// True while any loading dialog is open.
        /// </summary>
        public bool IsLoading => openCount > 0;

        /// <summary>
        /// Title of the loading dialog shown last.
        /// </summary>
        public string LastTitle { get; private set; }

        public void ShowLoading(string title = null)
        {
            HideLoading();
            shownLoading = Loading(title);
        }

        /// <summary>
        /// Hides the dialog ShowLoading opened; dialogs from Loading close when disposed.
        /// </summary>
        public void HideLoading()
        {
            Interlocked.Exchange(ref shownLoading, null)?.Dispose();
        }

        /// <summary>
        /// Nothing is drawn, and onCancel and cancelText are ignored, so no dialog here can be
        /// cancelled; show only decides whether it counts toward IsLoading.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            var dialog = new ProgressDialog(this);
            if (show)
            {
                LastTitle = title;
                dialog.Open();
            }
            return dialog;
        }

        class ProgressDialog : IProgressDialog
        {
            readonly UserDialogs owner;
            int open;

            public ProgressDialog(UserDialogs owner)
            {
                this.owner = owner;
            }

            public void Open()
            {
                if (Interlocked.Exchange(ref open, 1) == 0)
                {
                    Interlocked.Increment(ref owner.openCount);
                }
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref open, 0) == 1)
                {
                    Interlocked.Decrement(ref owner.openCount);
                }
            }
        }
    }
}

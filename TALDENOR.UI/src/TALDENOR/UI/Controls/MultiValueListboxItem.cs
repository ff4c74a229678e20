using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TALDENOR.Common;

namespace TALDENOR.UI.Controls
{
    /// <summary>
    /// List item carrying a file, folder, drive or phone with the values its template shows
    /// (parts tblImageName, txtImageName, btnEnlargeImage and, in the auto-sync list, progressBar).
    /// </summary>
    public class MultiValueListboxItem : ListBoxItem
    {
        #region Dependency properties

        public static readonly DependencyProperty FileTypeProperty =
            DependencyProperty.Register("FileType", typeof(FONEnumerators.FileType), typeof(MultiValueListboxItem));

        public static readonly DependencyProperty FolderIconProperty =
            DependencyProperty.Register("FolderIcon", typeof(FONEnumerators.FolderIcon), typeof(MultiValueListboxItem));

        public static readonly DependencyProperty ImageNameProperty =
            DependencyProperty.Register("ImageName", typeof(string), typeof(MultiValueListboxItem));

        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize", typeof(string), typeof(MultiValueListboxItem));

        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register("ImagePath", typeof(ImageSource), typeof(MultiValueListboxItem));

        public static readonly DependencyProperty ReadWritePermissionProperty =
            DependencyProperty.Register("ReadWritePermission", typeof(FONEnumerators.FolderPermission), typeof(MultiValueListboxItem));

        #endregion

        #region Properties

        /// <summary>
        /// Whether the item is an image, a folder or a drive
        /// </summary>
        public FONEnumerators.FileType FileType
        {
            get { return (FONEnumerators.FileType)GetValue(FileTypeProperty); }
            set { SetValue(FileTypeProperty, value); }
        }

        /// <summary>
        /// Icon of a folder: holding images, filled or empty
        /// </summary>
        public FONEnumerators.FolderIcon FolderIcon
        {
            get { return (FONEnumerators.FolderIcon)GetValue(FolderIconProperty); }
            set { SetValue(FolderIconProperty, value); }
        }

        /// <summary>
        /// Name of the file, folder or phone shown
        /// </summary>
        public string ImageName
        {
            get { return (string)GetValue(ImageNameProperty); }
            set { SetValue(ImageNameProperty, value); }
        }

        /// <summary>
        /// Second line shown: the size of a file or the state of an auto-sync
        /// </summary>
        public string ImageSize
        {
            get { return (string)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        /// <summary>
        /// Thumbnail or icon shown
        /// </summary>
        public ImageSource ImagePath
        {
            get { return (ImageSource)GetValue(ImagePathProperty); }
            set { SetValue(ImagePathProperty, value); }
        }

        /// <summary>
        /// Permission of the phone folder the item stands for
        /// </summary>
        public FONEnumerators.FolderPermission ReadWritePermission
        {
            get { return (FONEnumerators.FolderPermission)GetValue(ReadWritePermissionProperty); }
            set { SetValue(ReadWritePermissionProperty, value); }
        }

        #endregion
    }
}

/*
 * Carries a chooser outcome: the list of chosen pictures and a TaskResult. MediaLibraryPage fills
 * both on submit, passing its own selection list and OK.
 */
using System.Collections.Generic;
using Microsoft.Phone.Tasks;

namespace MultiPhotoChooser
{
    public class MultiPhotoResult : TaskEventArgs
    {
        private List<PictureItem> _chosenPhoto;
        private TaskResult _TaskResult;

        public MultiPhotoResult()
        {
        }

        public List<PictureItem> ChosenPhotoList
        {
            get { return _chosenPhoto; }
            set { _chosenPhoto = value; }
        }

        public TaskResult TaskResult
        {
            get { return _TaskResult; }
            set { _TaskResult = value; }
        }
    }
}

/*
 * Holds an employee's name, designation and image path for binding, raising PropertyChanged after
 * each property is set so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MainNS.Models.AboutUs
{
    [Preserve(AllMembers = true)]
    public class AboutUsModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument and a
        /// renamed property renames its notification too.
        /// </summary>
        protected void OnPropertyChanged(
              [CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this,
                    new PropertyChangedEventArgs(propertyName));
        }

        string employeeName;
        public string EmployeeName
        {
            get => this.employeeName;
            // The event is raised on every assignment, even when the new value equals the old one.
            set
            {
                employeeName = value;
                OnPropertyChanged();
            }
        }

        string designation;
        public string Designation
        {
            get => this.designation;
            set
            {
                designation = value;
                OnPropertyChanged();
            }
        }

        string image;
        public string Image
        {
            get => this.image;
            set
            {
                image = value;
                OnPropertyChanged();
            }
        }
    }
}

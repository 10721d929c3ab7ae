/*
 * Message requesting a login; both arguments are optional, so it can be sent with no parameters or
 * image, leaving them null.
 */
using Spark.DAL;
using System.Windows.Media;

namespace Spark.UserControls.Messaging
{
    public class LoginRequested
    {
        public LoginRequested(LoginParameters loginParameters = null, ImageSource loginImage = null)
        {
            LoginParameters = loginParameters;
            LoginImage = loginImage;
        }

        public LoginParameters LoginParameters { get; private set; }
        public ImageSource LoginImage { get; set; }
    }
}

/*
 * Contract for opening the camera, photo gallery or document picker, with an image format and an
 * optional image id and control.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.services
{
    public interface IActionSheet
    {
        void BringUpCamera(Utils.ImageFileFormatEnum imageType, string imageId = null, string control = null);
        void BringUpPhotoGallery(Utils.ImageFileFormatEnum imageType, string imageId = null, string control = null);
        void BringUpDocument(string control = null);
    }
}

/*
 * Sets up the person detail page: it binds the page to its view model, assigns camera and gallery
 * commands, and builds a label template for related companies. Both photo commands fetch a photo
 * for the current customer, add it to the shared gallery, and refresh the view model's bindings
 * only when that add reports success.
 */
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PersonDetailPage : BasePage<PersonDetailViewModel>
{
    public PersonDetailPage()
    {
        InitializeComponent();
        BindingContext = ViewModel;

        ViewModel.OpenCameraCommand = new Command(async () => {
            var photo = await CameraService.CapturePhotoAsync(ViewModel.CustomerID);
            if (await PhotoGallery.Instance.Add(photo))
            {
                ViewModel.UpdateBindings();
            }
        });
        ViewModel.OpenGalleryCommand = new Command(async () => {
            var photo = await LibraryService.PickPhotoAsync(ViewModel.CustomerID);
            if (await PhotoGallery.Instance.Add(photo))
            {
                ViewModel.UpdateBindings();
            }
        });
    }

    private DataTemplate CreateRelatedCompanyTemplate()
    {
        return new DataTemplate(() =>
        {
            var companyLabel = new Label();
            companyLabel.SetBinding(Label.TextProperty, static (CompanyBase company) => company.CompanyName);

            var tapRecognizer = new TapGestureRecognizer();
            // Each label's own binding context is its company item, so the command binding names
            // the page's view model as an explicit source.
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
                static (PersonDetailViewModel viewModel) => viewModel.RelatedCompanyClickedCommand,
                source: ViewModel);
            // Passing the whole bound item lets the shared command know which company was tapped.
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, static (CompanyBase company) => company);
            companyLabel.GestureRecognizers.Add(tapRecognizer);

            return companyLabel;
        });
    }
}

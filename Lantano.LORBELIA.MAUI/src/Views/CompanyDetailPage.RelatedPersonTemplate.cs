/*
 * Builds the template for a company's related people: each item stacks the person's name over an
 * internal name, and tapping the item runs the page view model's related-person command with that
 * item as its parameter.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class CompanyDetailPage : BasePage<CompanyDetailViewModel>
{
    public CompanyDetailPage(CompanyDetailViewModel viewModel, IServiceProvider serviceProvider) : base(viewModel)
    {
        InitializeComponent();
    }

    private static DataTemplate CreateRelatedPersonTemplate()
    {
        return new DataTemplate(() =>
        {
            var personNameLabel = new Label();
            personNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(PersonBase.PersonName)));

            var internalNameLabel = new Label();
            internalNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(PersonBase.InternalName)));
            // Hides the second label when InternalName is null or empty, so it leaves no blank
            // row.
            internalNameLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(nameof(PersonBase.InternalName), converter: new IsStringNotNullOrEmptyConverter()));

            var tapGesture = new TapGestureRecognizer();
            // The item's binding context is the person, so the command is found by walking up to
            // the nearest ancestor whose binding context is a CompanyDetailViewModel.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding(nameof(CompanyDetailViewModel.RelatedPersonClickedCommand),
                    source: new RelativeSource
                    {
                        Mode = RelativeSourceBindingMode.FindAncestorBindingContext,
                        AncestorType = typeof(CompanyDetailViewModel)
                    }));
            // "." binds the whole item, so the command receives the tapped person.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var layout = new VerticalStackLayout
            {
                Children = { personNameLabel, internalNameLabel }
            };
            // The gesture sits on the layout, so a tap on either label triggers it.
            layout.GestureRecognizers.Add(tapGesture);

            return layout;
        });
    }
}

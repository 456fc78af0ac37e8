/*
 * Builds MAUI Binding objects for the project detail page, with property paths assembled from
 * nameof expressions so that renaming a view model or Project property also renames the path. Each
 * method returns a new Binding, resolved against the target element's BindingContext.
 */
using Microsoft.Maui.Controls;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ProjectDetailPage : BasePage<ProjectDetailViewModel>
{
    /// <summary>
    /// The dotted path reads Project first, then DevelopNature on that object, giving
    /// "Project.DevelopNature".
    /// </summary>
    static Binding DevelopNatureBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.DevelopNature)}");

    static Binding ChanceBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.Chance)}");

    static Binding EstOIMonthBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.EstOIMonth)}");

    static Binding EstSalesMonthBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.EstSalesMonth)}");

    static Binding FollowUpDateBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.FollowUpDate)}");

    static Binding ReasonsBinding() =>
        new($"{nameof(ProjectDetailViewModel.Project)}.{nameof(Project.Reasons)}");

    /// <summary>
    /// Count is a string literal that nameof does not check, so this path resolves only if the
    /// list's runtime type has a Count property.
    /// </summary>
    static Binding ProjectProductCountBinding() =>
        new($"{nameof(ProjectDetailViewModel.ProjectProductList)}.Count");

    static Binding ProjectProductListBinding() =>
        new(nameof(ProjectDetailViewModel.ProjectProductList));

    static Binding QuotationCountBinding() =>
        new($"{nameof(ProjectDetailViewModel.QuotationList)}.Count");

    static Binding QuotationListBinding() =>
        new(nameof(ProjectDetailViewModel.QuotationList));
}

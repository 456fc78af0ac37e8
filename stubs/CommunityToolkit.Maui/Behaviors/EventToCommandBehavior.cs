// Stand-in for CommunityToolkit.Maui.Behaviors' EventToCommandBehavior: runs Command when the attached
// element raises the event named EventName.
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty = BindableProperty.Create(
        nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
        propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Subscribe());

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    private static readonly MethodInfo OnEventMethod =
        typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic)!;

    private VisualElement? element;
    private EventInfo? subscribedEvent;
    private Delegate? handler;

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        element = bindable;
        // Unless the XAML sets BindingContext itself, the behavior follows the element's.
        bindable.BindingContextChanged += OnElementBindingContextChanged;
        SetInheritedBindingContext(this, bindable.BindingContext);
        Subscribe();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        Unsubscribe();
        bindable.BindingContextChanged -= OnElementBindingContextChanged;
        element = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnElementBindingContextChanged(object? sender, EventArgs e)
        => SetInheritedBindingContext(this, element?.BindingContext);

    private void Subscribe()
    {
        Unsubscribe();
        if (element is null || string.IsNullOrEmpty(EventName))
            return;

        subscribedEvent = element.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{element.GetType().Name} has no event '{EventName}'.");
        handler = Delegate.CreateDelegate(subscribedEvent.EventHandlerType!, this, OnEventMethod);
        subscribedEvent.AddEventHandler(element, handler);
    }

    private void Unsubscribe()
    {
        if (element is not null && subscribedEvent is not null && handler is not null)
            subscribedEvent.RemoveEventHandler(element, handler);
        subscribedEvent = null;
        handler = null;
    }

    private void OnEvent(object? sender, EventArgs e)
    {
        // This stub always passes null to CanExecute and Execute and has no CommandParameter or
        // EventArgsConverter, unlike the CommunityToolkit.Maui behavior, which passes its
        // CommandParameter (or the converted event arguments) to the command.
        var command = Command;
        if (command?.CanExecute(null) == true)
            command.Execute(null);
    }
}

// The usings that the view models without using lines rely on.
global using System.Collections.ObjectModel;
global using CommunityToolkit.Mvvm.ComponentModel;
global using CommunityToolkit.Mvvm.Input;
global using Lantano.LORBELIA.MAUI.Models;
global using Lantano.LORBELIA.MAUI.ViewModels;
global using Lantano.LORBELIA.MAUI.Views;
global using Lantano.LORBELIA.MAUI.Services;

// The classes that only LORBELIA holds, used here under their own names.
global using BaseModel = Lantano.LORBELIA.MAUI.Models.BaseModel;
global using DBLoginResult = Lantano.LORBELIA.MAUI.Models.DBLoginResult;
global using GuidRecord = Lantano.LORBELIA.MAUI.Models.GuidRecord;
global using ListSettings = Lantano.LORBELIA.MAUI.Models.ListSettings;
global using PopupNotificationIDPage = Lantano.LORBELIA.MAUI.Views.PopupNotificationIDPage;

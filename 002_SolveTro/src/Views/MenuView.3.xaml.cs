namespace SolveTro.Views {
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using SolveTro.Models;
	using TabView = Syncfusion.XForms.TabView.SfTabView;

	using Autofac;

	using Xamarin.Essentials;


	using SolveTro.ViewModels;
	using SolveTro.OnlineWebService;
	using SolveTro.Services.Implementation;
	using SolveTro.Services.Interfaces;
	using static SolveTro.Models.Enums;

	using FormsControls.Base;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuView : ContentPage, IAnimationPage {
	}
}

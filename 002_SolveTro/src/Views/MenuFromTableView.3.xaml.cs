namespace SolveTro.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MenuFromTableView : global::Xamarin.Forms.ContentPage, global::FormsControls.Base.IAnimationPage {
    }
}

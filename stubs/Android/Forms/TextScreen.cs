// Stand-in for the phone's screen and touch (part of Xamarin.Forms.Platform.Android): prints the top of the app's stacks as a numbered text tree and plays the commands read from standard input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using ZXing.Net.Mobile.Forms;
using AActivity = Android.App.Activity;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class TextScreen : INavigation
    {
        const int QuietMs = 600;
        const int MaxWaitMs = 30000;

        sealed class Target
        {
            public string Label;
            public Action Tap;
            public Action<string> Type;
            public Action<string> Select;
        }

        static readonly object s_printLock = new object();
        static readonly List<string> s_notes = new List<string>();
        static TextScreen s_current;
        static TextWriter s_out;
        static bool s_ended;
        static int s_httpInFlight;

        readonly FormsAppCompatActivity _activity;
        readonly Application _app;
        readonly List<Page> _modals = new List<Page>();
        readonly List<object> _dialogs = new List<object>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _rows = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        List<Page> _shown = new List<Page>();
        List<Target> _targets = new List<Target>();
        List<string> _lines;
        ZXingScannerView _scanner;
        AActivity _pickActivity;
        int _pickRequest;
        string _promptText;
        int _busy;

        TextScreen(FormsAppCompatActivity activity, Application app)
        {
            _activity = activity;
            _app = app;
        }

        internal static void Show(FormsAppCompatActivity activity, Application app)
        {
            var screen = new TextScreen(activity, app);
            s_current = screen;
            app.NavigationProxy.Inner = screen;
            MessagingCenter.Subscribe<Page, AlertArguments>(screen, Page.AlertSignalName, (p, a) => screen._dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(screen, Page.ActionSheetSignalName, (p, a) => screen._dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(screen, Page.PromptSignalName, (p, a) => screen._dialogs.Add(a));
            MessagingCenter.Subscribe<Page, bool>(screen, Page.BusySetSignalName, (p, busy) => screen._busy = Math.Max(0, screen._busy + (busy ? 1 : -1)));
            if (s_out == null)
            {
                s_out = Console.Out;
                Console.SetOut(Console.Error);
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
                AppDomain.CurrentDomain.UnhandledException += (s, e) => Crash((Exception)e.ExceptionObject);
                new Thread(ReadCommands) { IsBackground = true, Name = "text screen input" }.Start();
            }
            Looper.Post(activity.SendStart);
        }

        internal static void Note(string note)
        {
            lock (s_notes)
            {
                s_notes.Add(note);
            }
        }

        internal static void End(string reason, int exitCode)
        {
            lock (s_printLock)
            {
                if (s_ended)
                {
                    return;
                }
                s_ended = true;
                Environment.ExitCode = exitCode;
                s_out?.Write("(" + reason + ")\n--- end of screen ---\n");
                s_out?.Flush();
            }
            Looper.Quit();
        }

        // An exception nobody catches stops the app, as on the phone.
        internal static void Crash(Exception ex)
        {
            Console.Error.WriteLine(ex);
            End("the app stopped: " + ex.GetType().Name + ": " + ex.Message.Split('\n')[0], 1);
        }

        internal static void StartActivityForResult(AActivity activity, Intent intent, int requestCode)
        {
            if (intent.Action == Intent.ActionGetContent && intent.Type?.StartsWith("image/") == true)
            {
                // An image GET_CONTENT request stops the activity and waits for a choose or back
                // command, where Android would open a picker app.
                s_current._pickActivity = activity;
                s_current._pickRequest = requestCode;
                Looper.Post(activity.SendStop);
            }
            else
            {
                // Any other request is answered Canceled at once, unlike Android, which starts the
                // requested activity.
                Looper.Post(() => activity.SendActivityResult(requestCode, Result.Canceled, null));
            }
        }

        internal static bool SendBackButtonPressed()
        {
            Page root = s_current._modals.LastOrDefault() ?? s_current._app.MainPage;
            if (root is FlyoutPage flyout && flyout.IsPresented && flyout.CanChangeIsPresented)
            {
                flyout.IsPresented = false;
                return true;
            }
            return root != null && root.SendBackButtonPressed();
        }

        #region Pages coming and going

        // Runs after each piece of main-thread work: pages that came get Appearing, pages that went get Disappearing.
        internal static void Settle()
        {
            for (int i = 0; s_current != null && i < 10 && s_current.SettleOnce(); i++)
            {
            }
        }

        bool SettleOnce()
        {
            var shown = new List<Page>();
            AddShown(_modals.LastOrDefault() ?? _app.MainPage, shown);
            foreach (PopupPage popup in PopupNavigation.Instance.PopupStack)
            {
                AddShown(popup, shown);
            }
            if (shown.SequenceEqual(_shown))
            {
                return false;
            }
            List<Page> old = _shown;
            _shown = shown;
            foreach (Page page in old.AsEnumerable().Reverse().Where(p => !shown.Contains(p)))
            {
                page.SendDisappearing();
            }
            foreach (Page page in shown.Where(p => !old.Contains(p)))
            {
                page.IsPlatformEnabled = true;
                page.SendAppearing();
            }
            return true;
        }

        static void AddShown(Page page, List<Page> shown)
        {
            if (page == null)
            {
                return;
            }
            shown.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    AddShown(flyout.IsPresented ? flyout.Flyout : null, shown);
                    AddShown(flyout.Detail, shown);
                    break;
                case IPageContainer<Page> container:
                    AddShown(container.CurrentPage, shown);
                    break;
            }
        }

        #endregion

        #region Modal stack (the platform's INavigation, as on Android)

        IReadOnlyList<Page> INavigation.ModalStack => _modals.ToList();

        IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

        Task INavigation.PushModalAsync(Page modal) => ((INavigation)this).PushModalAsync(modal, true);

        Task INavigation.PushModalAsync(Page modal, bool animated)
        {
            // The animated flag is ignored and the push completes at once, unlike Xamarin.Forms on
            // Android, which animates the modal in; Appearing comes later from Settle.
            _modals.Add(modal);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            Page modal = _modals.Last();
            _modals.Remove(modal);
            return Task.FromResult(modal);
        }

        void INavigation.InsertPageBefore(Page page, Page before) => throw Global(nameof(INavigation.InsertPageBefore));

        Task<Page> INavigation.PopAsync() => throw Global(nameof(INavigation.PopAsync));

        Task<Page> INavigation.PopAsync(bool animated) => throw Global(nameof(INavigation.PopAsync));

        Task INavigation.PopToRootAsync() => throw Global(nameof(INavigation.PopToRootAsync));

        Task INavigation.PopToRootAsync(bool animated) => throw Global(nameof(INavigation.PopToRootAsync));

        Task INavigation.PushAsync(Page page) => throw Global(nameof(INavigation.PushAsync));

        Task INavigation.PushAsync(Page page, bool animated) => throw Global(nameof(INavigation.PushAsync));

        void INavigation.RemovePage(Page page) => throw Global(nameof(INavigation.RemovePage));

        static Exception Global(string name) => new InvalidOperationException(name + " is not supported globally on Android, please use a NavigationPage.");

        #endregion

        #region Standard input

        static void ReadCommands()
        {
            WaitIdle();
            Print();
            string line;
            while (!s_ended && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int space = line.IndexOf(' ');
                string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (verb == "quit")
                {
                    break;
                }
                if (verb == "wait")
                {
                    Thread.Sleep(int.TryParse(rest, out int ms) ? ms : 0);
                }
                else if (verb != "show")
                {
                    Looper.Send(() => s_current.Execute(verb, rest));
                }
                WaitIdle();
                Print();
            }
            Looper.Post(() => s_current._activity.Finish());
        }

        // Waits until the main thread, the thread pool and the HTTP requests have been quiet for a moment.
        static void WaitIdle()
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            long work = -1;
            long pool = -1;
            while (!s_ended && total.ElapsedMilliseconds < MaxWaitMs)
            {
                long w = Looper.WorkCount;
                long p = ThreadPool.CompletedWorkItemCount;
                if (w != work || p != pool || Looper.Busy || Volatile.Read(ref s_httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    work = w;
                    pool = p;
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds >= QuietMs)
                {
                    return;
                }
                Thread.Sleep(50);
            }
        }

        static void Print()
        {
            string text = null;
            Looper.Send(() => text = s_current.Render());
            lock (s_printLock)
            {
                if (!s_ended && text != null)
                {
                    s_out.Write(text);
                    s_out.Flush();
                }
            }
        }

        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this);
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref s_httpInFlight);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref s_httpInFlight);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        #endregion

        #region Commands

        void Execute(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    Find(rest, t => t.Tap)?.Tap();
                    break;
                case "type":
                    Split(rest, out string who, out string text);
                    Find(who, t => t.Type)?.Type(text);
                    break;
                case "select":
                    Split(rest, out who, out text);
                    Find(who, t => t.Select)?.Select(text);
                    break;
                case "scan":
                    Scan(rest);
                    break;
                case "choose":
                    Choose(rest);
                    break;
                case "back":
                    Back();
                    break;
                default:
                    Note("unknown command: " + verb);
                    break;
            }
        }

        // "N", "\"label\"" or a label; labels match exactly (any case) before they match in part.
        Target Find(string who, Func<Target, Delegate> can)
        {
            Target target;
            if (int.TryParse(who, out int n))
            {
                target = n >= 1 && n <= _targets.Count ? _targets[n - 1] : null;
            }
            else
            {
                string label = who.Trim('"');
                target = _targets.FirstOrDefault(t => string.Equals(t.Label, label, StringComparison.OrdinalIgnoreCase))
                    ?? _targets.FirstOrDefault(t => t.Label?.IndexOf(label, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (target == null)
            {
                Note("no element " + who);
                return null;
            }
            if (can(target) == null)
            {
                Note("element " + who + " cannot do that");
                return null;
            }
            return target;
        }

        static void Split(string rest, out string who, out string text)
        {
            int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) + 1 : rest.IndexOf(' ');
            if (end <= 0)
            {
                end = rest.Length;
            }
            who = rest.Substring(0, end);
            text = rest.Substring(end).Trim();
        }

        void Scan(string text)
        {
            if (_scanner == null)
            {
                Note("no scanner on the screen");
            }
            else if (!_scanner.IsScanning || !_scanner.IsAnalyzing)
            {
                Note("the scanner is not scanning");
            }
            else
            {
                _scanner.RaiseScanResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE));
            }
        }

        void Choose(string path)
        {
            if (_pickActivity == null)
            {
                Note("nothing is waiting for a picture");
                return;
            }
            string full = Path.GetFullPath(path.Trim('"'));
            if (!File.Exists(full))
            {
                Note("no such file: " + path);
                return;
            }
            AActivity activity = _pickActivity;
            _pickActivity = null;
            activity.SendActivityResult(_pickRequest, Result.Ok, new Intent { Data = global::Android.Net.Uri.Parse(new Uri(full).AbsoluteUri) });
        }

        void Back()
        {
            if (_pickActivity != null)
            {
                AActivity activity = _pickActivity;
                _pickActivity = null;
                activity.SendActivityResult(_pickRequest, Result.Canceled, null);
            }
            else if (_dialogs.Count > 0)
            {
                object dialog = _dialogs[_dialogs.Count - 1];
                Answer(dialog, () =>
                {
                    (dialog as AlertArguments)?.SetResult(false);
                    (dialog as ActionSheetArguments)?.SetResult(null);
                    (dialog as PromptArguments)?.SetResult(null);
                });
            }
            else
            {
                _activity.OnBackPressed();
            }
        }

        static void SetFocused(VisualElement element, bool focused)
        {
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
        }

        // As the keyboard does: focus, the new text, Enter (Completed), focus leaves.
        static void TypeInto(InputView input, string text)
        {
            SetFocused(input, true);
            var property = (BindableProperty)input.GetType().GetField("TextProperty", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
            ((IElementController)input).SetValueFromRenderer(property, text);
            (input as Entry)?.SendCompleted();
            (input as Editor)?.SendCompleted();
            (input as SearchBar)?.OnSearchButtonPressed();
            SetFocused(input, false);
        }

        static void Pick(VisualElement picker, bool valid, Action set)
        {
            if (!valid)
            {
                Note("no such option");
                return;
            }
            SetFocused(picker, true);
            set();
            SetFocused(picker, false);
        }

        #endregion

        #region Rendering

        string Render()
        {
            Settle();
            _lines = new List<string>();
            _targets = new List<Target>();
            _scanner = null;
            lock (s_notes)
            {
                _lines.AddRange(s_notes.Select(n => "! " + n));
                s_notes.Clear();
            }
            if (_pickActivity != null)
            {
                _lines.Add("== Picture picker ==");
                _lines.Add("(choose PATH picks a picture, back cancels)");
            }
            else if (_dialogs.Count > 0)
            {
                RenderDialog(_dialogs[_dialogs.Count - 1]);
            }
            else
            {
                Page top = (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? _modals.LastOrDefault() ?? _app.MainPage;
                string kind = top is PopupPage ? "Popup" : top != null && top == _modals.LastOrDefault() ? "Modal" : "Page";
                Page leaf = top;
                while (leaf is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    leaf = container.CurrentPage;
                }
                _lines.Add("== " + kind + " " + (leaf == null ? "(none)" : leaf.GetType().Name + Quoted(leaf.Title)) + (_busy > 0 ? " (busy)" : "") + " ==");
                RenderPage(top, 0);
            }
            _lines.Add("--- end of screen ---");
            return string.Join("\n", _lines) + "\n";
        }

        void RenderDialog(object dialog)
        {
            switch (dialog)
            {
                case AlertArguments alert:
                    _lines.Add("== Alert ==");
                    AddText("Title", alert.Title);
                    AddText("Message", alert.Message);
                    if (alert.Accept != null)
                    {
                        AddButton(alert.Accept, () => Answer(alert, () => alert.SetResult(true)));
                    }
                    if (alert.Cancel != null)
                    {
                        AddButton(alert.Cancel, () => Answer(alert, () => alert.SetResult(false)));
                    }
                    break;
                case ActionSheetArguments sheet:
                    _lines.Add("== Action sheet ==");
                    AddText("Title", sheet.Title);
                    foreach (string button in new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Concat(new[] { sheet.Cancel }).Where(b => b != null))
                    {
                        AddButton(button, () => Answer(sheet, () => sheet.SetResult(button)));
                    }
                    break;
                case PromptArguments prompt:
                    _lines.Add("== Prompt ==");
                    AddText("Title", prompt.Title);
                    AddText("Message", prompt.Message);
                    _promptText = _promptText ?? prompt.InitialValue ?? "";
                    Add("Entry" + Quoted(prompt.Placeholder) + " = " + Quote(_promptText), new Target { Label = prompt.Placeholder, Type = text => _promptText = text });
                    AddButton(prompt.Accept, () => Answer(prompt, () => prompt.SetResult(_promptText)));
                    AddButton(prompt.Cancel, () => Answer(prompt, () => prompt.SetResult(null)));
                    break;
            }
        }

        void Answer(object dialog, Action setResult)
        {
            _dialogs.Remove(dialog);
            setResult();
            _promptText = null;
        }

        void AddText(string name, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                _lines.Add(name + " " + Quote(text));
            }
        }

        void AddButton(string text, Action tap)
        {
            Add("Button " + Quote(text), new Target { Label = text, Tap = tap });
        }

        void Add(string line, Target target, int depth = 0)
        {
            if (target != null)
            {
                _targets.Add(target);
                line = "[" + _targets.Count + "] " + line;
            }
            _lines.Add(new string(' ', depth * 2) + line);
        }

        void RenderPage(Page page, int depth)
        {
            switch (page)
            {
                case null:
                    break;
                case NavigationPage navigation:
                    if (navigation.CurrentPage != null && NavigationPage.GetHasNavigationBar(navigation.CurrentPage))
                    {
                        Add("NavigationBar" + Quoted(navigation.CurrentPage.Title), null, depth);
                    }
                    RenderPage(navigation.CurrentPage, depth);
                    break;
                case TabbedPage tabbed:
                    foreach (Page child in tabbed.Children)
                    {
                        Add("Tab" + Quoted(child.Title) + (child == tabbed.CurrentPage ? " (selected)" : ""), new Target { Label = child.Title, Tap = () => tabbed.CurrentPage = child }, depth);
                    }
                    RenderPage(tabbed.CurrentPage, depth);
                    break;
                case FlyoutPage flyout:
                    Add("Menu" + (flyout.IsPresented ? " (open)" : ""), new Target { Label = "Menu", Tap = () => flyout.IsPresented = !flyout.IsPresented }, depth);
                    RenderPage(flyout.IsPresented ? flyout.Flyout : flyout.Detail, depth);
                    break;
                case IPageContainer<Page> container:
                    RenderPage(container.CurrentPage, depth);
                    break;
                default:
                    foreach (Element child in ((IElementController)page).LogicalChildren)
                    {
                        Walk(child, depth, true);
                    }
                    break;
            }
        }

        void Walk(Element element, int depth, bool touchable)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                {
                    return;
                }
                if (visual.InputTransparent && !(element is Layout layout && !layout.CascadeInputTransparent))
                {
                    touchable = false;
                }
            }
            if (element is ZXingScannerView scanner)
            {
                _scanner = scanner;
            }
            string line = Describe(element, touchable && !(element is VisualElement v && (v.InputTransparent || !v.IsEnabled)), out Target target);
            if (line != null)
            {
                Add(line, target, depth++);
            }
            switch (element)
            {
                case ListView list:
                    WalkList(list, depth, touchable);
                    break;
                case ItemsView items:
                    WalkItems(items, depth, touchable);
                    break;
                case TableView table:
                    foreach (TableSection section in table.Root)
                    {
                        Add("Section" + Quoted(section.Title), null, depth);
                        foreach (Cell cell in section)
                        {
                            WalkCell(cell, depth + 1, touchable);
                        }
                    }
                    break;
                default:
                    foreach (Element child in ((IElementController)element).LogicalChildren)
                    {
                        Walk(child, depth, touchable);
                    }
                    break;
            }
        }

        void WalkList(ListView list, int depth, bool touchable)
        {
            ITemplatedItemsList<Cell> items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int groups = list.IsGroupingEnabled ? items.Count : 1;
            for (int g = 0; g < groups; g++)
            {
                ITemplatedItemsList<Cell> rows = list.IsGroupingEnabled ? items.GetGroup(g) : items;
                if (list.IsGroupingEnabled)
                {
                    Add("Group", null, depth);
                    WalkCell(rows.HeaderContent, depth + 1, false);
                }
                for (int i = 0; i < rows.Count; i++)
                {
                    int group = g;
                    int index = i;
                    Cell cell = rows[i];
                    bool selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
                    Add("Row" + (selected ? " (selected)" : ""), touchable && list.IsEnabled ? new Target { Label = FirstText(cell), Tap = () => list.NotifyRowTapped(group, index, cell) } : null, depth);
                    WalkCell(cell, depth + 1, touchable);
                }
            }
        }

        void WalkItems(ItemsView items, int depth, bool touchable)
        {
            Dictionary<object, View> views = _rows.GetOrCreateValue(items);
            foreach (object item in items.ItemsSource ?? new object[0])
            {
                if (item == null)
                {
                    continue;
                }
                if (!views.TryGetValue(item, out View view))
                {
                    DataTemplate template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    view.Parent = items;
                    views[item] = view;
                }
                if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    bool selected = Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true;
                    Add("Row" + (selected ? " (selected)" : ""), touchable && items.IsEnabled ? new Target { Label = FirstText(view), Tap = () => SelectRow(selectable, item) } : null, depth);
                    Walk(view, depth + 1, touchable);
                }
                else
                {
                    Walk(view, depth, touchable);
                }
            }
        }

        static void SelectRow(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Single)
            {
                view.SelectedItem = item;
            }
            else if (!view.SelectedItems.Remove(item))
            {
                view.SelectedItems.Add(item);
            }
        }

        void WalkCell(Cell cell, int depth, bool touchable)
        {
            switch (cell)
            {
                case null:
                    break;
                case ViewCell viewCell:
                    if (viewCell.View != null)
                    {
                        Walk(viewCell.View, depth, touchable);
                    }
                    break;
                case TextCell textCell:
                    Add(cell.GetType().Name + Quoted(textCell.Text) + Quoted(textCell.Detail), null, depth);
                    break;
                default:
                    Add(cell.GetType().Name, null, depth);
                    break;
            }
        }

        // One line for an element that shows something or can be used, or null.
        string Describe(Element element, bool usable, out Target target)
        {
            target = null;
            var line = new StringBuilder();
            string text = Text(element);
            string label = text;
            switch (element)
            {
                case Button button:
                    target = new Target { Tap = () => { button.SendPressed(); button.SendReleased(); button.SendClicked(); } };
                    break;
                case ImageButton imageButton:
                    target = new Target { Tap = () => { imageButton.SendPressed(); imageButton.SendReleased(); imageButton.SendClicked(); } };
                    break;
                case Switch toggle:
                    target = new Target { Tap = () => toggle.IsToggled = !toggle.IsToggled };
                    break;
                case CheckBox checkBox:
                    target = new Target { Tap = () => checkBox.IsChecked = !checkBox.IsChecked };
                    break;
                case RadioButton radio:
                    target = new Target { Tap = () => radio.IsChecked = true };
                    break;
                case InputView input:
                    label = Prop(element, "Placeholder") as string;
                    line.Append(Quoted(label)).Append(" = ").Append(Quote(input is Entry entry && entry.IsPassword ? new string('*', text?.Length ?? 0) : text ?? ""));
                    target = new Target { Type = s => TypeInto(input, s) };
                    text = null;
                    break;
                case Picker picker:
                    label = picker.Title;
                    line.Append(Quoted(label)).Append(" = ").Append(Quote(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : ""));
                    line.Append(" options=[").Append(string.Join("|", picker.Items)).Append("]");
                    target = new Target { Select = s => Pick(picker, IndexOf(picker.Items, s) >= 0, () => picker.SelectedIndex = IndexOf(picker.Items, s)) };
                    break;
                case DatePicker datePicker:
                    line.Append(" = ").Append(datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    target = new Target { Select = s => Pick(datePicker, DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date), () => datePicker.Date = date) };
                    break;
                case TimePicker timePicker:
                    line.Append(" = ").Append(timePicker.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture));
                    target = new Target { Select = s => Pick(timePicker, DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time), () => timePicker.Time = time.TimeOfDay) };
                    break;
                case ZXingScannerView scanner:
                    line.Append(scanner.IsScanning && scanner.IsAnalyzing ? " scanning" : "");
                    break;
            }
            if (target == null && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                target = new Target { Tap = () => view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(g => g.SendTapped(view)) };
                line.Insert(0, "Tap " + TypeName(element));
            }
            else
            {
                line.Insert(0, TypeName(element));
            }
            if (text != null)
            {
                line.Append(Quoted(text));
            }
            foreach (string name in new[] { "IsChecked", "IsToggled" })
            {
                if (Prop(element, name) is bool state)
                {
                    line.Append(' ').Append(name).Append('=').Append(state);
                }
            }
            if (Prop(element, "Source") is ImageSource source)
            {
                line.Append(" Source=").Append(source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source.GetType().Name);
            }
            if (!(element is Picker) && Prop(element, "SelectedItem") is object selectedItem)
            {
                line.Append(" SelectedItem=").Append(Quote(selectedItem.ToString()));
            }
            if (target != null && !usable)
            {
                target = null;
                line.Append(element is VisualElement visual && !visual.IsEnabled ? " (disabled)" : "");
            }
            if (target != null)
            {
                target.Label = label ?? FirstText(element);
            }
            return target == null && line.ToString() == TypeName(element) && !(element is ZXingScannerView) ? null : line.ToString();
        }

        static int IndexOf(IList<string> items, string option)
        {
            int index = items.ToList().FindIndex(i => string.Equals(i, option, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : items.ToList().FindIndex(i => i.IndexOf(option, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        // The first text shown in an element or below it: the label of a tappable container or a row.
        static string FirstText(Element element)
        {
            string text = element is VisualElement visual && !visual.IsVisible ? null : Text(element);
            IEnumerable<Element> children = element is ViewCell cell ? new[] { cell.View } : ((IElementController)element).LogicalChildren;
            return !string.IsNullOrEmpty(text) ? text : children.Where(c => c != null).Select(FirstText).FirstOrDefault(t => t != null);
        }

        static string Text(object element)
        {
            return Prop(element, "Text") as string ?? (Prop(element, "FormattedText") as FormattedString)?.ToString();
        }

        static object Prop(object element, string name)
        {
            PropertyInfo property = element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            return property?.GetValue(element);
        }

        static string TypeName(object element)
        {
            string name = element.GetType().Name;
            int tick = name.IndexOf('`');
            return tick < 0 ? name : name.Substring(0, tick);
        }

        static string Quote(string text)
        {
            return "\"" + text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        }

        static string Quoted(string text)
        {
            return string.IsNullOrEmpty(text) ? "" : " " + Quote(text);
        }

        #endregion
    }
}

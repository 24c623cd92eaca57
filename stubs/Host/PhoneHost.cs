// Stand-in for the phone and its renderer: shows the app's NavigationPage as text, answers its alerts,
// moves focus as Android does and reads the user's taps and keystrokes from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDramevex.Host
{
    public class PhoneHost
    {
        readonly Queue<Action> mainLoop = new Queue<Action>();
        readonly HashSet<Page> shownPages = new HashSet<Page>();
        readonly NavigationPage navigation;
        readonly TextWriter output;
        Page shown;
        VisualElement focused;

        public List<string> Alerts { get; } = new List<string>();

        public Page CurrentPage => navigation.CurrentPage;

        public VisualElement Focused => focused;

        public PhoneHost(TextWriter output)
        {
            this.output = output;
            Device.PlatformServices = new PlatformServices(mainLoop);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => {
                if (!shownPages.Contains(page)) { return; }
                Alerts.Add(alert.Message);
                output.WriteLine($"ALERT {alert.Title}: {alert.Message}");
                // Each alert is answered at once here, true when it has an accept button and false
                // when it has only cancel, where a phone waits for the user to tap one.
                alert.SetResult(alert.Accept != null);
            });
            navigation = (NavigationPage)new App().MainPage;
            Settle();
        }

        public static void Main()
        {
            var host = new PhoneHost(Console.Out);
            host.PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }
        }

        /// <summary>Runs one command line (tap NAME, type TEXT, back) and prints the screen.</summary>
        public void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "tap": Tap(argument); break;
                case "type": Type(argument); break;
                case "back": Back(); break;
                case "": return;
                default: output.WriteLine($"unknown command: {parts[0]} (tap NAME, type TEXT, back)"); return;
            }
            PrintScreen();
        }

        public void Tap(string name)
        {
            // The view is picked by StyleId or button text among all the page's views, hidden ones
            // included, which a real touch could not reach.
            var view = Views(shown).FirstOrDefault(v => v.StyleId == name)
                ?? Views(shown).FirstOrDefault(v => (v as Button)?.Text == name);
            switch (view)
            {
                case IButtonController button: button.SendClicked(); break;
                case Entry entry: entry.Focus(); break;
                default: output.WriteLine($"{name} is not on the screen"); return;
            }
            Settle();
        }

        /// <summary>Each character is one keystroke into the focused Entry.</summary>
        public void Type(string text)
        {
            // Only an Entry takes keys here; a focused Editor or SearchBar, which a phone would
            // type into, gets the no-focus message instead.
            if (!(focused is Entry entry))
            {
                output.WriteLine("no field has focus");
                return;
            }
            foreach (var key in text)
            {
                var old = entry.Text ?? "";
                var start = Math.Min(entry.CursorPosition, old.Length);
                var typed = old.Remove(start, Math.Min(entry.SelectionLength, old.Length - start)).Insert(start, key.ToString());
                if (typed.Length <= entry.MaxLength)
                {
                    entry.Text = typed;
                    entry.CursorPosition = start + 1;
                    entry.SelectionLength = 0;
                }
                Settle();
            }
        }

        /// <summary>The navigation bar's back button.</summary>
        public void Back()
        {
            navigation.PopAsync();
            Settle();
        }

        /// <summary>Runs the main loop until it is empty, showing the page that is on top.</summary>
        void Settle()
        {
            do
            {
                // Queued work runs straight through here with no drawing or input in between,
                // where a phone's main loop interleaves them.
                while (mainLoop.Count > 0) { mainLoop.Dequeue()(); }
                if (shown != CurrentPage) { Show(CurrentPage); }
            } while (mainLoop.Count > 0);
        }

        void Show(Page page)
        {
            MoveFocus(null);
            shown = page;
            if (shownPages.Add(page))
            {
                foreach (var view in Views(page))
                {
                    view.FocusChangeRequested += OnFocusChangeRequested;
                    if (!(view is Entry entry)) { continue; }
                    // As on Android, a text that the app sets puts the cursor at its end in the focused
                    // Entry and at its start in any other; a keystroke then moves it on.
                    entry.TextChanged += (sender, e) => {
                        entry.CursorPosition = entry == focused ? entry.Text.Length : 0;
                        entry.SelectionLength = 0;
                    };
                }
            }
            page.IsPlatformEnabled = true;
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs request)
        {
            var view = (VisualElement)sender;
            if (!request.Focus || !Views(shown).Contains(view)) { return; }
            request.Result = true;
            mainLoop.Enqueue(() => MoveFocus(view));
        }

        void MoveFocus(VisualElement view)
        {
            if (view == focused) { return; }
            var old = focused;
            focused = view;
            old?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            view?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        static IEnumerable<VisualElement> Views(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement view) { yield return view; }
                foreach (var inner in Views(child)) { yield return inner; }
            }
        }

        public void PrintScreen()
        {
            output.WriteLine($"== {CurrentPage.Title} ==");
            foreach (var view in Views(shown))
            {
                var mark = view == focused ? "> " : "  ";
                switch (view)
                {
                    case Label label: output.WriteLine(mark + label.Text); break;
                    case Entry entry: output.WriteLine($"{mark}{entry.StyleId}: {(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text)}"); break;
                    case Button button: output.WriteLine($"{mark}[{button.Text}]"); break;
                    case ImageButton imageButton: output.WriteLine($"{mark}[{imageButton.StyleId}]"); break;
                    case Image image: output.WriteLine($"{mark}({(image.Source as FileImageSource)?.File})"); break;
                }
            }
        }
    }
}

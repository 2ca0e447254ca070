// Stand-in for the phone's display and touch screen, the part of Xamarin.Forms' Android platform
// that renderers do: it shows the app's pages as text on standard output and plays the user's
// commands from standard input on them (see README). After every change it prints the page on top
// of the NavigationPage; dialogs, the loading overlay and what is handed to the phone print as they
// come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class Screen
    {
        class Dialog
        {
            public string[] Buttons;
            public bool FreeText;
            public Action<string> Answer;
        }

        static readonly object subscriber = new object();
        static readonly List<ProgressDialog> overlays = new List<ProgressDialog>();
        static volatile Application app;
        static volatile Dialog dialog;
        static volatile int overlayCount;
        static Page shown;
        static string lastDrawn;

        internal static void Show(Application application)
        {
            app = application;
            // Xamarin.Forms' Android platform answers alert, action sheet and prompt messages at
            // once with native dialogs. Here the question is only printed, and the page's task
            // completes when a later answer command comes in.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (_, a) =>
                Ask($"[dialog] {Heading(a.Title)}{a.Message}", new[] { a.Accept, a.Cancel }, false, answer => a.SetResult(answer == a.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (_, a) =>
                Ask($"[action sheet] {a.Title}:", a.Buttons.Append(a.Destruction).Append(a.Cancel).ToArray(), false, a.SetResult));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (_, a) =>
                Ask($"[prompt] {Heading(a.Title)}{a.Message}", new[] { a.Accept, a.Cancel }, true, answer => a.SetResult(answer == a.Cancel ? null : answer)));
            Looper.Idle += OnIdle;
        }

        static string Heading(string title) => string.IsNullOrEmpty(title) ? "" : title + ": ";

        static void Ask(string text, string[] buttons, bool freeText, Action<string> answer)
        {
            buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToArray();
            Console.WriteLine(text + " " + string.Concat(buttons.Select(b => "[" + b + "]")));
            dialog = new Dialog { Buttons = buttons, FreeText = freeText, Answer = answer };
        }

        internal static void ShowOverlay(ProgressDialog overlay, string message)
        {
            Console.WriteLine("[loading] " + message);
            overlays.Add(overlay);
            overlayCount = overlays.Count;
        }

        internal static void HideOverlay(ProgressDialog overlay)
        {
            overlays.Remove(overlay);
            overlayCount = overlays.Count;
        }

        internal static void Close()
        {
            Console.WriteLine("[closed]");
            Looper.MainLooper.Quit();
        }

        /// <summary>True when the app waits for the user: the main thread has nothing to do and no
        /// loading overlay is up, or a dialog waits for an answer.</summary>
        static bool Ready => app != null && Looper.MainLooper.IsIdle && (overlayCount == 0 || dialog != null);

        /// <summary>Reads one command a line on a thread of its own and runs each on the main
        /// thread once the app is ready for it; the end of the input closes the app.</summary>
        public static void ReadCommands(TextReader input)
        {
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    WaitReady();
                    using var done = new ManualResetEventSlim();
                    Looper.MainLooper.Post(() =>
                    {
                        try { Console.WriteLine("> " + line); Execute(line.Trim()); }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
                WaitReady();
                Looper.MainLooper.Post(Close);
            }) { IsBackground = true }.Start();
        }

        static void WaitReady()
        {
            while (!Ready) Thread.Sleep(25);
        }

        static void OnIdle()
        {
            if (app?.MainPage == null) return;
            // What a renderer does when a page comes to the top: enable it and send Appearing.
            app.MainPage.IsPlatformEnabled = true;
            var top = (app.MainPage as NavigationPage)?.CurrentPage ?? app.MainPage;
            if (top != shown)
            {
                shown?.SendDisappearing();
                shown = top;
                top.IsPlatformEnabled = true;
                top.SendAppearing();
            }
            if (overlayCount == 0 && dialog == null)
                Draw(false);
        }

        static void Draw(bool always)
        {
            var text = Render(shown);
            if (always || text != lastDrawn)
                Console.Write(text);
            lastDrawn = text;
        }

        static Dictionary<string, object> Named(Page page) =>
            page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(f => typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) != null)
                .ToDictionary(f => f.Name, f => f.GetValue(page));

        static string Render(Page page)
        {
            var names = Named(page).ToDictionary(n => n.Value, n => n.Key, ReferenceEqualityComparer.Instance);
            var text = new StringBuilder($"== {page.Title} ({page.GetType().Name}) ==\n");
            if (page.ToolbarItems.Count > 0)
                text.AppendLine("menu: " + string.Join(" | ", page.ToolbarItems.Select(t => $"{t.Text} ({names.GetValueOrDefault(t)})")));
            var tile = 0;
            foreach (var (element, depth) in Tree(page, 0))
            {
                if (element is ListView) tile = 0;
                var name = names.TryGetValue(element, out var n) ? " " + n : "";
                var line = Describe(element, name, ref tile);
                if (line != null)
                    text.Append(' ', depth * 2).AppendLine(line);
            }
            return text.ToString();
        }

        /// <summary>Every visible element below this one, in screen order, a list's header, rows
        /// and footer included, with how deep in lists it stands.</summary>
        static IEnumerable<(Element, int)> Tree(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return (element, depth);
            var children = element is ListView list
                ? new[] { list.Header as Element }
                    .Concat(list.TemplatedItems.Select(cell => (cell as ViewCell)?.View))
                    .Append(list.Footer as Element)
                    .Where(child => child != null)
                : ((IElementController)element).LogicalChildren;
            foreach (var child in children.ToList())
                foreach (var below in Tree(child, element is ListView ? depth + 1 : depth))
                    yield return below;
        }

        static bool Tappable(Element element) =>
            element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Describe(Element element, string name, ref int tile)
        {
            if (Tappable(element)) return $"[{++tile}]";
            switch (element)
            {
                case Label label: return $"label{name}: {label.Text}";
                case Entry entry: return $"entry{name}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}{Hint(entry)}";
                case Editor editor: return $"editor{name}: {editor.Text}{Hint(editor)}";
                case SearchBar search: return $"search{name}: {search.Text}{Hint(search)}";
                case Button button: return $"button{name}: {button.Text}";
                case Picker picker: return $"picker{name} ({picker.Title}): {picker.SelectedItem} of {string.Join("|", picker.Items)}";
                case CheckBox box: return $"checkbox{name}: [{(box.IsChecked ? "x" : " ")}]";
                case Image image: return $"image{name}: {(image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri?.ToString()}";
                case WebView web: return $"webview{name}: {(web.Source as UrlWebViewSource)?.Url}";
                case ListView _: return $"list{name}:";
                default: return null;
            }
        }

        static string Hint(InputView input) =>
            string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder) ? $"({input.Placeholder})" : "";

        static void Execute(string line)
        {
            var words = line.Split(' ', 3);
            var verb = words[0];
            var target = words.Length > 1 ? Named(shown).GetValueOrDefault(words[1]) : null;
            var text = words.Length > 2 ? words[2] : "";
            if (dialog != null && verb != "answer")
            {
                Console.WriteLine("[screen] a dialog waits for an answer");
                return;
            }
            switch (verb, target)
            {
                case ("answer", _):
                    var answer = line.Substring(verb.Length).Trim();
                    var button = dialog?.Buttons.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase));
                    if (dialog == null || (button == null && !dialog.FreeText))
                    {
                        Console.WriteLine("[screen] no dialog button " + answer);
                        return;
                    }
                    var waiting = dialog;
                    dialog = null;
                    waiting.Answer(button ?? answer);
                    break;
                case ("back", _):
                    if (!app.MainPage.SendBackButtonPressed()) Close();
                    break;
                case ("show", _):
                    Draw(true);
                    break;
                case ("type", InputView input):
                    input.Text = text;
                    break;
                case ("tap", ToolbarItem item):
                    ((IMenuItemController)item).Activate();
                    break;
                case ("tap", Button button2):
                    ((IButtonController)button2).SendClicked();
                    break;
                case ("tap", CheckBox box):
                    box.IsChecked = !box.IsChecked;
                    break;
                case ("tap", SearchBar search):
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
                case ("pick", Picker picker) when picker.Items.Contains(text):
                    picker.SelectedIndex = picker.Items.IndexOf(text);
                    break;
                case ("item", ListView list) when int.TryParse(text, out var number) && number > 0:
                    var tile = Tree(list, 0).Select(e => e.Item1).Where(Tappable).Cast<View>().ElementAtOrDefault(number - 1);
                    var tap = tile?.GestureRecognizers.OfType<TapGestureRecognizer>().First();
                    if (tap == null) goto default;
                    tap.Command?.Execute(tap.CommandParameter);
                    break;
                default:
                    Console.WriteLine("[screen] cannot do: " + line);
                    break;
            }
        }
    }
}

// Stand-in for the phone platform's services: what Xamarin.Forms asks of Device and DependencyService
// while no real platform runs. Main-thread work goes on the host's main loop; the rest gets the
// plainest working value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDramevex.Host
{
    class PlatformServices : IPlatformServices
    {
        readonly Queue<Action> mainLoop;

        public PlatformServices(Queue<Action> mainLoop)
        {
            this.mainLoop = mainLoop;
        }

        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => mainLoop.Enqueue(action);

        // Sizes in sp, as a phone gives them for Label.FontSize.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => input.GetHashCode().ToString("x");

        /// <summary>
        /// Here this is not an MD5 digest but the string's GetHashCode in hex, unlike the real
        /// platforms.
        /// </summary>
        public string GetMD5Hash(string input) => GetHash(input);

        public Ticker CreateTicker() => null;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult(Stream.Null);

        public IIsolatedStorageFile GetUserStoreForApplication() => null;

        public void OpenUriAction(Uri uri) { }

        /// <summary>
        /// Never runs the callback here, whereas a real platform calls it each interval until it
        /// returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }

        public void QuitApplication() { }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}

// Stand-in for XNA Framework 3.1: Storage, GamerServices (nobody signed in), and placeholders for Net and Media.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage {
    public class StorageContainer {
        // The folder of the program's exe (the title's install folder).
        public static string TitleLocation {
            get {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
            }
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices {
    public abstract class Gamer {
        /// <summary>
        /// Always empty in this stub, so no gamer is ever signed in; XNA lists the signed-in
        /// profiles.
        /// </summary>
        private static readonly SignedInGamerCollection sSignedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return sSignedInGamers; } }
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer {
        internal SignedInGamer() { }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer> {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>()) { }
    }
}

namespace Microsoft.Xna.Framework.Net {
    // Placeholder so that `using Microsoft.Xna.Framework.Net;` compiles; the project uses nothing from it.
    public class NetworkSession {
        private NetworkSession() { }
    }
}

namespace Microsoft.Xna.Framework.Media {
    // Placeholder so that `using Microsoft.Xna.Framework.Media;` compiles; the project uses nothing from it.
    public static class MediaPlayer { }
}

/*
 * Keeps the current SimpleUser as a single shared instance and raises PropertyChanged when it
 * changes. The first access to Instance restores the user from a JSON string in application
 * settings. Update and Clear change the property on the WPF dispatcher thread, so UI bindings are
 * notified there. Update also saves the user to settings, and Clear blanks the stored value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Text.Json;
using ixvilor.Properties;
using ixvilor.Services;

namespace ixvilor
{
    public sealed class UserState : INotifyPropertyChanged
    {
        public static UserState Instance => _lazy.Value;

        private const string Key_PersistedSimpleUserJson = "PersistedSimpleUserJson";

        private SimpleUser? _simpleUser;
        public SimpleUser? SimpleUser
        {
            get => _simpleUser;
            private set
            {
                // The comparison is by reference, so assigning the same instance again raises no
                // event, while an equal but distinct instance does.
                if (!ReferenceEquals(_simpleUser, value))
                {
                    _simpleUser = value;
                    OnPropertyChanged();
                }
            }
        }

        private UserState()
        {
            // This runs once, through _lazy. A missing, blank or undecodable setting gives null.
            SimpleUser = LoadPersisted();
            if (SimpleUser != null)
                Logger.Debug($"[UserState] loaded persisted simple user id={SimpleUser.Id}, username={SimpleUser.Username}");
            else
                Logger.Debug("[UserState] no persisted simple user found");
        }

        public void Update(SimpleUser user)
        {
            // If there is no current Application or dispatcher, neither branch runs, so the user
            // is neither set nor persisted.
            if (Application.Current?.Dispatcher?.CheckAccess() == true)
            {
                SimpleUser = user;
                Persist(user);
            }
            else
            {
                Application.Current?.Dispatcher?.Invoke(() =>
                {
                    SimpleUser = user;
                    Persist(user);
                });
            }
        }

        public void Clear()
        {
            if (Application.Current?.Dispatcher?.CheckAccess() == true)
            {
                SimpleUser = null;
            }
            else
            {
                Application.Current?.Dispatcher?.Invoke(() => SimpleUser = null);
            }

            // The settings write runs on the calling thread even when the property change was
            // dispatched, and it runs even when no dispatcher exists.
            var s = Settings.Default;
            s[Key_PersistedSimpleUserJson] = "";
            s.Save();
            Logger.Debug("[UserState] cleared simple user");
        }

        private void Persist(SimpleUser user)
        {
            try
            {
                var json = JsonSerializer.Serialize(user, _json);
                var s = Settings.Default;
                s[Key_PersistedSimpleUserJson] = json;
                s.Save();
                Logger.Debug($"[UserState] persisted simple user id={user?.Id}, username={user?.Username}");
            }
            catch (Exception ex)
            {
                // The in-memory user is already set at this point, so a failed save leaves memory
                // and storage out of step until the next successful Persist.
                Logger.Debug("[UserState] persist failed: " + ex.Message);
            }
        }

        private SimpleUser? LoadPersisted()
        {
            try
            {
                var json = Settings.Default[Key_PersistedSimpleUserJson] as string;
                if (string.IsNullOrWhiteSpace(json)) return null;
                return JsonSerializer.Deserialize<SimpleUser>(json!, _json);
            }
            catch (Exception ex)
            {
                Logger.Debug("[UserState] decode failed: " + ex.Message);
                return null;
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string? name = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// Lazy's default thread-safe mode means concurrent first accesses build only one instance.
        /// </summary>
        static readonly Lazy<UserState> _lazy = new(() => new UserState());

        /// <summary>
        /// Reading ignores property-name case, and writing leaves out null properties.
        /// </summary>
        static readonly JsonSerializerOptions _json = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        };
    }
}

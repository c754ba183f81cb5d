/*
 * Loads the current user either from an API call or from an encrypted JSON file in the per-user
 * application data folder. The result is exposed through User, and progress is exposed through
 * IsLoading. Both setters raise PropertyChanged with the property name, so bound views refresh on
 * each assignment. Each load sets IsLoading to true first and back to false when it finishes
 * normally. Each failure path sets User to null instead of keeping an earlier value.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.ComponentModel;

namespace ixvilor
{
public class UserManager : INotifyPropertyChanged
{
        private User? _user;
        public User? User
        {
            get => _user;
            private set {
                _user = value;
                OnPropertyChanged();
                }
        }

        /// <summary>
        /// Starts true, so views show a loading state before any fetch has run.
        /// </summary>
        private bool _isLoading = true;
        public bool IsLoading { get => _isLoading; private set { _isLoading = value; OnPropertyChanged(); } }

    // 用户名从APIClient获取
    public async Task FetchUserAsync(Action<bool> completion)
    {
        IsLoading = true;
        // Becomes true only after User is assigned, so the filter below catches only exceptions
        // from the fetch itself.
        bool fetched = false;
        
        try
        {
            User = await APIClient.Shared.FetchUserInfoAsync();
            fetched = true;
            Console.WriteLine("✅ 从API服务器获取到用户信息");
            completion(true);
        }
        // A callback that throws after a successful fetch reaches the caller; only a failed
        // fetch is reported as false.
        catch when (!fetched)
        {
            User = null;
            Console.WriteLine("❌ 获取用户信息失败");
            
            // 选择不再回退使用本地密文文件，而是直接返回错误
            completion(false);
        }
        IsLoading = false;
    }

    // 尝试从本地密文文件获取用户账户信息
    public void FetchUserFromRescuedFile()
    {
        IsLoading = true;

        try
        {
            // Resolves to <ApplicationData>/IxviLor/rescued.ixvilor for the current user.
            string rescuedFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxviLor", "rescued.ixvilor");

            if (!File.Exists(rescuedFilePath))
            {
                Console.WriteLine("⚠️ 无法读取本地用户密文文件");
                User = null;
                IsLoading = false;
                return;
            }

            string encryptedText = File.ReadAllText(rescuedFilePath);
            string? jsonString = CryptoHelper.Decrypt(encryptedText);

            // A null or an empty decryption result both count as failure and return before any
            // JSON parsing.
            if (string.IsNullOrEmpty(jsonString))
            {
                Console.WriteLine("❌ 解密本地用户数据失败");
                User = null;
                IsLoading = false;
                return;
            }

            // Returns null for the JSON literal null; malformed JSON throws instead and is handled
            // by the catch below.
            var inputUser = JsonSerializer.Deserialize<User>(jsonString);
            if (inputUser != null)
            {
                Console.WriteLine("✅ 解密本地文件成功");
                User = inputUser;
            }
            else
            {
                Console.WriteLine("❌ 用户数据解析失败");
                User = null;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("❌ 解析本地用户数据异常: " + ex.Message);
            User = null;
        }
        IsLoading = false;
    }

    // 提供界面更新
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the calling property's name, for example "User" or "IsLoading", so
    /// setters need not pass it.
    /// </summary>
    private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

}

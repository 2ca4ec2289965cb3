using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows.Forms;

namespace Rennotia.Notification.Office.Endpoint.Core.Extensions;

public static class ServiceCollectionExtensions
{
    #region Methods
    public static void AddSingletonSetting<T>(this IServiceCollection services, Func<IServiceProvider, T, T> configureFunc = null) where T : class, new()
    {
        services.AddSingleton(sp =>
        {
            var setting = sp
                .GetRequiredService<IConfiguration>()
                .GetSection(typeof(T).Name)
                .Get<T>();
            if (setting == null)
            {
                setting = new T();
            }
            if (configureFunc != null)
            {
                setting = configureFunc.Invoke(sp, setting);
            }
            return setting;
        });
    }

    public static void AddSingletonWindowsForm<T>(this IServiceCollection services) where T : Form
    {
#if NETCOREAPP
        Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        services.AddSingleton<T>();
    }
    #endregion
}

/*
 * Loads branding text, images and the main icon from a Resources.dll next to the executing
 * assembly, using a ResourceManager with the base name Resources.Resources. Everything happens in
 * the constructor. Any failure there is written to the console and the remaining properties stay
 * null, so callers must cope with null values. Icon and Info can be set only here.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace DirecTemp
{
public class Skin {

    private string title;
    private Bitmap splashImage;
    private Bitmap headerImage;
    private Bitmap headerLeftImage;
    private Bitmap headerRightImage;
    private Bitmap aboutImage;
    private Icon icon;
    private string companyUrl;
    private string companyUrlLabel;
    private string productUrl;
    private string productUrlLabel;
    private string copyright;
    private string info;

    // QRDC view dialog labels
    private string temperatureDeviceInfoLine1;
    private string humidityDeviceInfoLine1;
    private string humidityDeviceInfoLine2;
    private string humidityDeviceInfoLine3;

    // registry key
    private string registryKey;

    public string Title {
        get { return title; }
        set { title = value; }
    }
    public Bitmap SplashImage {
        get { return splashImage; }
        set { splashImage = value; }
    }

    public Bitmap HeaderImage {
        get { return headerImage; }
        set { headerImage = value; }
    }

    public Bitmap HeaderLeftImage {
        get { return headerLeftImage; }
        set { headerLeftImage = value; }
    }

    public Bitmap HeaderRightImage {
        get { return headerRightImage; }
        set { headerRightImage = value; }
    }
    public Bitmap AboutImage {
        get { return aboutImage; }
        set { aboutImage = value; }
    }

    public Icon Icon {
        get { return icon; }
        private set { icon = value; }
    }

    public string CompanyUrl {
        get { return companyUrl; }
        set { companyUrl = value; }
    }

    public string CompanyUrlLabel {
        get { return companyUrlLabel; }
        set { companyUrlLabel = value; }
    }

    public string ProductUrl {
        get { return productUrl; }
        set { productUrl = value; }
    }

    public string ProductUrlLabel {
        get { return productUrlLabel; }
        set { productUrlLabel = value; }
    }

    public string Copyright {
        get { return copyright; }
        set { copyright = value; }
    }

    public string Info {
        get { return info; }
    }

    public string TemperatureDeviceInfoLine1 {
        get { return temperatureDeviceInfoLine1; }
        set { temperatureDeviceInfoLine1 = value; }
    }

    public string HumidityDeviceInfoLine1 {
        get { return humidityDeviceInfoLine1; }
        set { humidityDeviceInfoLine1 = value; }
    }

    public string HumidityDeviceInfoLine2 {
        get { return humidityDeviceInfoLine2; }
        set { humidityDeviceInfoLine2 = value; }
    }

    public string HumidityDeviceInfoLine3 {
        get { return humidityDeviceInfoLine3; }
        set { humidityDeviceInfoLine3 = value; }
    }

    public string RegistryKey {
        get { return registryKey; }
        set { registryKey = value; }
    }

    public Skin() {
        // The DLL path is built from the folder of the executing assembly, not from the current
        // directory.
        string workingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        try {

            // LoadFile needs an absolute path. A missing or unloadable file throws and lands in
            // the catch below, leaving every property null.
            Assembly assembly = Assembly.LoadFile(workingDirectory + @"\Resources.dll");

            if (assembly != null) {

                // GetString returns null for a name it does not find, so a missing entry leaves
                // that property null without failing.
                ResourceManager rm = new ResourceManager(@"Resources.Resources", assembly);

                this.Title = rm.GetString("Title");
                this.CompanyUrl = rm.GetString("CompanyUrl");
                this.CompanyUrlLabel = rm.GetString("CompanyUrlLabel");
                this.ProductUrl = rm.GetString("ProductUrl");
                this.ProductUrlLabel = rm.GetString("ProductUrlLabel");
                this.Copyright = rm.GetString("Copyright");
                // Info has no setter, so the field is assigned directly.
                this.info = rm.GetString("Info");

                this.TemperatureDeviceInfoLine1 = rm.GetString("TemperatureDeviceInfoLine1");
                this.HumidityDeviceInfoLine1 = rm.GetString("HumidityDeviceInfoLine1");
                this.HumidityDeviceInfoLine2 = rm.GetString("HumidityDeviceInfoLine2");
                this.HumidityDeviceInfoLine3 = rm.GetString("HumidityDeviceInfoLine3");
                this.RegistryKey = rm.GetString("RegistryKey");

                // GetObject also returns null for a missing name, and casting null keeps it null.
                // An entry of another type throws InvalidCastException, which stops the remaining
                // assignments.
                this.SplashImage = (Bitmap)rm.GetObject("Splash");
                this.HeaderImage = (Bitmap)rm.GetObject("Header");
                this.AboutImage = (Bitmap)rm.GetObject("About");
                this.HeaderLeftImage = (Bitmap)rm.GetObject("HeaderLeft");
                this.HeaderRightImage = (Bitmap)rm.GetObject("HeaderRight");

                this.Icon = (Icon)rm.GetObject("MainIcon");
            }
        } catch (Exception ex) {
            // Only the message is printed; values assigned before the failure are kept.
            Console.WriteLine(ex.Message);
        }
    }
}
}

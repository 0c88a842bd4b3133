/*
 * Switches between the login, catalog selection and load screen forms: each Show method shows one
 * and hides the other two. The form references are read from their static Instance properties in
 * Start, so these methods need Start to have run first.
 */
using UnityEngine;
using System;

public class TitleScreenManager : MonoBase
{
    public static TitleScreenManager Instance;

     private FormMultiCatalog _formMultiCatalog;
     private FormLogin _formLogin;
     private FormLoadScreen _loadScreen;

    protected void Awake()
    {
         Instance = this;
    }

    protected void Start()
    {
        _formMultiCatalog = FormMultiCatalog.Instance;
        _formLogin = FormLogin.Instance;
        _loadScreen = FormLoadScreen.Instance;
        // The load screen starts without progress display. ShowLoadScreen sets progress display
        // each time it is called.
        _loadScreen.SetShowProgress(false);
    }

    public void ShowLogin()
    {
        _formLogin.ReturnToLogin();
        HideCatalogSelect();
        HideLoadScreen();
    }

    public void ShowCatalogSelect()
    {
        _formMultiCatalog.Show();
        HideLogin();
        HideLoadScreen();
    }

    public void ShowLoadScreen(Boolean showProgress)
    {
        _loadScreen.Show(showProgress);
        HideLogin();
        HideCatalogSelect();
    }

    private void HideLogin()
    {
        _formLogin.Hide();
    }

    public void HideCatalogSelect()
    {
        _formMultiCatalog.Hide();
    }

    public void HideLoadScreen()
    {
        _loadScreen.Hide();
    }
}

namespace REX.Common
{
  //--------------------------------------------------------------------------------
  // ** class REXExtensionContext
  //    kontekst rozszerzenia przekazywany do rozszerzenia
  //------------------------------------------------------------------------
  public class REXExtensionContext
  {
    //-------------------------------------------------------------------------------
    #region variables
    public REXControl Control = new REXControl();
    #endregion

    //-------------------------------------------------------------------------------
    #region constructor
    /***************************************************************************************************/
    // ** REXExtensionContext
    //   konstruktor
    /***************************************************************************************************/
    public REXExtensionContext()
    {
      // REXControl is a struct held in a field, so these assignments change Control in place. If
      // Control were a property, each write would change a temporary copy instead.
      Control.Flags = new REXControlFlags();
      // stadardowe wartosci
      Control.ShowErrorsDialog = true;
      // The setter also sets Flags.UserInterface to true, which is why Flags has to exist first.
      Control.UserInterface = true; // to ustawi rowniez flage UserInterface
      Control.RunContext = "";
      Control.VerifySelection = false;
      Control.NoUI = false;
      Control.LanguagesSupport = true;
      Control.StandardRunContext = REXStandardRunContext.None;
      Control.ForceHideManager = false;
      Control.InteractiveCommand = false;
      // This must come after the UserInterface assignment above. The default value is true, but
      // the flag reports it as not set by anyone.
      Control.Flags.UserInterface = false;
      Control.RegionalSettingsSupport = false;
      Control.StandardOwner = REXStandardOwner.Parent;
      Control.Owner = "";
      Control.LevelType = REXLevelType.Standard;
    }
    /***************************************************************************************************/
    #endregion
    //-------------------------------------------------------------------------------
    #region struct
    /***************************************************************************************************/
    public struct REXControl
    {
      // jezeli false to errory sa przekazywane do wykonania zewnetrznego i nie uruchamiaja okna
      // REXIViewer, domyslnie true
      public bool ShowErrorsDialog;
      // informuje czy sa dostepne dialogi
      private bool UserInterfaceVal; // stara sie wykryc roznice miedzy false a not assigned
      // kontekst filtra widocznosci na jakim uruchamiamy funkcje
      public string RunContext;
      // jezeli RunContext jest puste struktura standardRunContext zawiera standardowe ustawienie
      // kontekstu uruchomienia funkcji
      public REXStandardRunContext StandardRunContext;
      // jezeli rowne 1 to flaga verify selection ustawiona w wyborniku ustawieni (domyslnie 0)
      public bool VerifySelection;
      // czy program na odpowiedni kontekście API?
      public bool APIContext;
      // flaga informujaca o braku interfejsu graficznego uzytkownika
      public bool NoUI;
      // czy rozszerzenie obsluguje jezyki
      public bool LanguagesSupport;
      // nieuzywane
      public bool ForceHideManager;
      // flaga informująca o tym czy uruchomiono funkcje rozpoczynajaca interakcje z
      // uzytkownikiem
      public bool InteractiveCommand;
      // czy powinno ustawic ustawienia folderow (np dla funkcji aktualnie nie uruchamianych
      // w trybie podgladu)
      public bool RegionalSettingsSupport;
      // rodzaj blokady
      public REXLevelType LevelType;
      // standardowy wlasciciel okna
      public REXStandardOwner StandardOwner;
      // wlasciciel okna (gdy nie ma uchwytu)
      public string Owner;
      // flagi ustawien - zeby mozna bylo ustawic UserInterface
      public REXControlFlags Flags;
      // czy rozszerzenie jest uruchamiane z interfejsem użytkownika
      public bool UserInterface
      {
        // Every assignment, including false, sets Flags.UserInterface. Because UserInterfaceVal is
        // private, this setter is the only way to change the value.
        set
        {
          UserInterfaceVal = value;
          Flags.UserInterface = true;
        }
        get
        {
          return UserInterfaceVal;
        }
      }
    }

    /***************************************************************************************************/
    public struct REXControlFlags
    {
      // flagi obslugi kontekstow
      public bool UserInterface;
    }
    /***************************************************************************************************/
    // ** wlasciciel w standardzie
    /***************************************************************************************************/
    public enum REXStandardOwner
    {
      /// <summary>
      /// The numbers are set explicitly and do not follow declaration order. Keep them as they are
      /// when adding members.
      /// </summary>
      Parent = 0,  // wlasciciel
      Other = 6,   // inny
      RSA = 4,     // rsa
      ASD = 3,     // asd
      Revit = 1    // revit
    }
    /***************************************************************************************************/
    // ** kontekst uruchomienia funkcji (dosc ogolny)
    /***************************************************************************************************/
    public enum REXStandardRunContext
    {
      /// <summary>
      /// The numbers run without gaps from 0 to 8.
      /// </summary>
      None = 0,  // nieformatowany
      Other = 1, // inne
      RCad = 2,  // srodowisko rcad
      Robot = 3, // srodowisko robot millenium
      Revit = 4, // srodowisko autodesk revit
      ESOP = 5, // srodowisko ESOP
      CBS = 6,
      OperationClear = 7,    // kasowanie danych
      OperationEditTemplate = 8 // edycja szablonu
    }
    /***************************************************************************************************/
    public enum REXLevelType
    {
      /// <summary>
      /// The numbers are explicit, from 0 to 1.
      /// </summary>
      Standard = 0, // standardowa
      RSA = 1  // wymaganie serwera
    }
    #endregion
    //-------------------------------------------------------------------------------
  }
}

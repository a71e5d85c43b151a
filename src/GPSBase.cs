/*
 * Wraps the platform geolocator and geocoder and writes results into the shared static GPSData.
 * The constructor fills a table of state and country codes and subscribes to position events,
 * which update GPSData and Speed. GetCurrentLocation arms a cancel timer, starts listening and
 * runs a worker thread that spins until a position exists or the timer fires. The worker then
 * stops listening and reverse-geocodes the position into GPSData.Addresses. ParseState pulls a
 * two-letter region code out of that address text, and GetCountry maps the code to a country.
 */
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;
using Xamarin.Geolocation;
using DalleLor;

namespace FennoVan
{
	public class GPSBase
	{
    // #region Variables
    
    public Geocoder Geocoder;
    public Geolocator GeoLocator;
    /// <summary>
    /// GetCurrentLocation and the listening thread share this source. Once it is cancelled, by
    /// timeout or by a found position, the next GetCurrentLocation replaces it.
    /// </summary>
    public CancellationTokenSource
      GetCurrentLocationCancel = new CancellationTokenSource();
    /// <summary>
    /// Maps two-letter codes to names. The constructor fills it once, and ParseState and GetCountry
    /// use it to accept a code.
    /// </summary>
    public Hashtable States = new Hashtable();
    /// <summary>
    /// Coordinates of the last lookup that produced an address; GetCurrentAddress skips a lookup
    /// while GPSData still holds them.
    /// </summary>
    double
      LastLatitude,
      LastLongitude;
    Thread ListeningThread;
    /// <summary>
    /// The calling thread sets this flag and the worker loop reads it; clearing it ends the loop.
    /// </summary>
    bool IsThreadRunning;
    /// <summary>
    /// In milliseconds. GetCurrentLocation's parameter of the same name hides this constant inside
    /// that method.
    /// </summary>
    public const int WaitInterval = 5000;
    const string
      CanadaState = "CN",
      MexicoState = "MX",
      AustraliaState = "AU",
      NewZealandState = "NZ";
    const string
      Canada = "Canada",
      Mexico = "Mexico",
      Australia = "Australia",
      NewZealand = "New Zealand";
    /// <summary>
    /// The newline before USA marks the country line in the geocoder text. CountryLength is this
    /// string's length, so each search starts past the previous match.
    /// </summary>
    const string CountryName = "\nUSA";
    const int CountryLength = 4;
    // #endregion
    
    public GPSBase ()
    {
      InitializeStates();
      
      // Create Geocoder for Getting Addresses from Coordinates
      
      Geocoder = new Geocoder();
      
      // Create the GeoLocator (Android or iOS)
      
      if (GeoLocator != null) return;
      
      GeoLocator = new Geolocator(DeviceHelper.Context)
      {
        DesiredAccuracy = 50  //50 meters
      };
      
      // Every position change now updates GPSData and Speed, whether listening was started by
      // GetCurrentLocation or by StartListening.
      GeoLocator.PositionError += OnPositionError;
      GeoLocator.PositionChanged +=OnPositionChanged;
    }
    
    public void StartListening()
    {
      // The IsListening check keeps listening from starting twice; StopListening uses the same
      // check.
      if (!GeoLocator.IsListening)
      {
        GeoLocator.StartListening(30000,0);      //minTime = 30 seconds, minDistance = 0 meters
      }
    }
    
    public void StopListening()
    {
      if (GeoLocator.IsListening)
      {
        GeoLocator.StopListening();
      }
    }
    
    void OnPositionChanged(object sender, PositionEventArgs e)
    {
      // The distance from the last fix over the time since it gives the speed (km/h).
      DateTime Now = DateTime.UtcNow;
      // Speed is set before GPSData takes the new coordinates. It changes only when a position
      // already exists and time has moved forward, which also keeps Hours from being zero.
      // Example: a distance of 1000 over 0.01 hours gives 1000 / 1000 / 0.01 = 100.
      double Hours = (Now - LastFixTime).TotalHours;
      if (GPSData.Exists && Hours > 0)
        Speed = (float)(GPS.GetDistance(e.Position.Latitude, e.Position.Longitude) / 1000 / Hours);
      // LastFixTime moves on every fix, even when Speed was not updated.
      LastFixTime = Now;

      GPSData.Latitude = e.Position.Latitude;
      GPSData.Longitude = e.Position.Longitude;
    }

    /// <summary>
    /// Ground speed in km/h between the last two fixes.
    /// </summary>
    public float Speed;
    private DateTime LastFixTime;
    
    void OnPositionError(object sender, PositionErrorEventArgs e)
    {
      Helper.SendNotification("GPSBase OnPositionError - Error=" + e.Error);
    }

    public void GetCurrentLocation(int WaitInterval)
    {
      // CancelAfter works on one shared token source, so a source that has already been cancelled
      // is replaced before the timer is set.
      if (GetCurrentLocationCancel.IsCancellationRequested)
      {
        GetCurrentLocationCancel = new CancellationTokenSource();
      }
      // The token fires WaitInterval milliseconds from now and ends the loop in ListeningThreading
      // if no position has arrived.
      GetCurrentLocationCancel.CancelAfter(WaitInterval);
      
      StartListening();
      
      // The flag is raised before the thread starts, so the loop's first check sees it set.
      IsThreadRunning = true;
      ListeningThread = new Thread(ListeningThreading);
      ListeningThread.Start();
    }
    
    void StopListeningThread()
    {
      // Runs on the worker thread at the end of ListeningThreading, whether the loop ended with a
      // fix or with a timeout, so the address lookup starts from that thread.
      IsThreadRunning = false;
      
      StopListening();
      
      GetCurrentAddress();
    }

    /// <summary>
    /// Busy-waits without sleeping until a position arrives; it ends when GPSData.Exists is
    /// true, IsThreadRunning is cleared or the cancel token fires.
    /// </summary>
    void ListeningThreading(object obj)
    {
      while(IsThreadRunning && !GetCurrentLocationCancel.IsCancellationRequested)
      {
        if(GPSData.Exists)
        {
          // Cancelling marks the token source as used, so the next GetCurrentLocation makes a new
          // one.
          GetCurrentLocationCancel.Cancel();
          break;
        }
      }

      StopListeningThread();
    }

    public async void GetCurrentAddress()
    {
    	// When the coordinates match the last successful lookup, no new geocoder call is made.
    	if(GPSData.Latitude == LastLatitude && GPSData.Longitude == LastLongitude)
      {
        return;
      }
      
      await GetAddresses(GPSData.Latitude,GPSData.Longitude);
      
      // Only a non-empty result is remembered, so a failed lookup is tried again for the same
      // position.
      if(GPSData.Addresses != "")
      {
        LastLatitude = GPSData.Latitude;
        LastLongitude = GPSData.Longitude;
      }
    }
    
    public async Task<string> GetAddresses(double Latitude, double Longitude)
    {
      // The field is cleared first, so a missing position or a failed lookup leaves an empty
      // string behind.
      GPSData.Addresses = "";

      // This checks GPSData.Exists, not the arguments, so passed coordinates are ignored while no
      // position exists.
      if(!GPSData.Exists)
      {
        return GPSData.Addresses;
      }
      
      try
      {
        var Addresses = await Geocoder.GetAddressesForPositionAsync(new Position(Latitude,Longitude));
        
        foreach (var Address in Addresses)
        {
          // Each address is followed by CR LF; two addresses A and B build A CR LF B CR LF.
          GPSData.Addresses += Address + "\r\n";
        }
      }
      catch
      {
        GPSData.Addresses = "";
      }
      
      // Dropping the last two characters removes only the final CR LF, so the example becomes A CR
      // LF B.
      if(GPSData.Addresses != "")
      {
        // Remove the last 2 chars ending in a '\n'
        GPSData.Addresses = GPSData.Addresses.Substring(0, GPSData.Addresses.Length -2);
      }
      
      return GPSData.Addresses;
    }
    
    public async void GetPosition(string Address)
    {
      try
      {
        // When several positions come back, the loop leaves the last one in GPSData. An empty list
        // leaves the coordinates unchanged.
        var Positions = await Geocoder.GetPositionsForAddressAsync(Address);
        
        foreach (var Postition in Positions)
        {
          GPSData.Latitude = Postition.Latitude;
          GPSData.Longitude = Postition.Longitude;
        }
      }
      catch
      {
        // A failed lookup sets the position to 0, 0.
        GPSData.Latitude = 0;
        GPSData.Longitude = 0;
      }
    }
    
    void InitializeStates()
    {
      // Hashtable.Add throws on a repeated key, and only the constructor calls this, once per
      // instance. It adds 50 state codes, then four country codes.
      States.Add("AL","Alabama");
      States.Add("AK","Alaska");
      States.Add("AR","Arkansas");
      States.Add("AZ","Arizona");
      States.Add("CA","California");
      States.Add("CO","Colorado");
      States.Add("CT","Connecticut");
      States.Add("DE","Delaware");
      States.Add("FL","Florida");
      States.Add("GA","Georgia");
      States.Add("HI","Hawaii");
      States.Add("ID","Idaho");
      States.Add("IL","Illinois");
      States.Add("IN","Indiana");
      States.Add("IA","Iowa");
      States.Add("KS","Kansas");
      States.Add("KY","Kentucky");
      States.Add("LA","Louisiana");
      States.Add("ME","Maine");
      States.Add("MD","Maryland");
      States.Add("MA","Massachusetts");
      States.Add("MI","Michigan");
      States.Add("MN","Minnesota");
      States.Add("MS","Mississippi");
      States.Add("MO","Missouri");
      States.Add("MT","Montana");
      States.Add("NE","Nebraska");
      States.Add("NV","Nevada");
      States.Add("NH","New Hampshire");
      States.Add("NJ","New Jersey");
      States.Add("NM","New Mexico");
      States.Add("NY","New York");
      States.Add("NC","North Carolina");
      States.Add("ND","North Dakota");
      States.Add("OH","Ohio");
      States.Add("OK","Oklahoma");
      States.Add("OR","Oregon");
      States.Add("PA","Pennsylvania");
      States.Add("RI","Rhode Island");
      States.Add("SC","South Carolina");
      States.Add("SD","South Dakota");
      States.Add("TN","Tennessee");
      States.Add("TX","Texas");
      States.Add("UT","Utah");
      States.Add("VT","Vermont");
      States.Add("VA","Virginia");
      States.Add("WA","Washington");
      States.Add("WV","West Virginia");
      States.Add("WI","Wisconsin");
      States.Add("WY","Wyoming");
			
      States.Add(CanadaState, Canada);
      States.Add(MexicoState, Mexico);
      States.Add(AustraliaState,Australia);
      States.Add(NewZealandState,NewZealand);
    }
    
    /// <summary>
    /// The country of a code ParseState gives: the country's name, or USA for a US state.
    /// </summary>
    public String GetCountry(string State)
    {
      switch (State)
      {
        case CanadaState: return Canada;
        case MexicoState: return Mexico;
        case AustraliaState: return Australia;
        case NewZealandState: return NewZealand;
      }

      // Trim drops the leading newline of CountryName, so any US state code gives "USA"; a code
      // not in the table gives an empty string.
      return States.ContainsKey(State) ? CountryName.Trim() : "";
    }

    public String ParseState()
    {
      return ParseState(GPSData.Addresses);
    }

    public String ParseState(string Address)
    {
      // Three ways are tried in order: a two-character line just before a USA line, then the two
      // characters before a five-digit zip in front of a USA line, then a country name at the very
      // end of the text.
      string State = "";

      if(Address == "")
      {
        return State;
      }
      
      int
        From = 0,
        To = 0;
      try
      {
        while(From >= 0)
        {
          // Ex: 1st Ave S, Fargo, ND 58103, USA\nUSA - skip the 1st 'USA' then find the 2nd one
          From = Address.IndexOf(CountryName, From + CountryLength);

          if (From < 0) break;

          // Find the last '\n' prior to the 2nd 'USA'

          To = Address.LastIndexOf("\n", From -1);
          // A difference of 3 means the line between the two newlines holds exactly two
          // characters. In "Fargo\nND\nUSA", To is the newline before ND and From is the one
          // before USA.
          if (From - To == 3)
          {
            // Found proper length so get the 2 Chars

            State = Address.Substring(To +1, 2).ToUpper();

            // A two-character line that is not a known code does not stop the search; the next USA
            // match is tried.
            if (States.ContainsKey(State)) break;
          }
        }
        
        // Didn't find it on 1st attempt so try 2nd method

        if(State != "") return State;
        
        // The second search starts over from the beginning of the text.
        From = To = 0;
        
        while (From >= 0)
        {
          // Ex: 1st Ave S, Fargo, ND 58103, USA\nUSA - skip the 1st 'USA' then find the 2nd one
					
          From = Address.IndexOf(CountryName, From + CountryLength);
					
          if (From < 0) break;

          int zipCode;
          // In "ND 58103\nUSA" the five characters before From are 58103, and From - 8 skips them
          // and the space to reach ND. A match fewer than eight characters into the text throws,
          // and the catch turns that into an empty result.
          if (Int32.TryParse(Address.Substring(From - 5,5), out zipCode))
          {
            // Found a ZipCode then get the State
						
            State = Address.Substring(From - 8, 2).ToUpper();

            if (States.ContainsKey(State)) break;
          }
        }

        if (State == "")
        {
          int Length = Address.Length;

          // The country name must end the text, which holds when the text length minus its last
          // position equals the name's length.
          if (Length - Address.LastIndexOf(Canada) == Canada.Length)
          {
            State = CanadaState;
          }
          else if (Length - Address.LastIndexOf(Mexico) == Mexico.Length)
          {
            State = MexicoState;
          }
          else if (Length - Address.LastIndexOf(Australia) == Australia.Length)
          {
            State = AustraliaState;
          }
          else if (Length - Address.LastIndexOf(NewZealand) == NewZealand.Length)
          {
            State = NewZealandState;
          }
        }
      }
      catch(Exception exception)
      {
        // Any exception is reported and gives an empty code, without the not-found notice below.
        Helper.SendNotification("GPSBase ParseState",exception);
        
        State = "";
        return State;
      }
      
      if (State == "")
      {
        Helper.SendNotification("GPSBase ParseState - Did not find State in the following Address: \r\n" + Address);
      }
      
      return State;
    }
    
    public void Dispose()
    {
      // Stops the geolocator directly, without the IsListening check that StopListening makes.
      GeoLocator.StopListening();
    }
	}
}

/// <summary>
/// Holds one named console variable as text and keeps integer and float forms of it in step,
/// parsing by type flags on every change. Each constructor goes through Initialize, which parses
/// the start value and registers the instance with CVarSystem; a later declaration of the same name
/// is merged into the first by Update. Writes go through SetValue, which falls back to the default
/// on null or empty text, checks ReadOnly only for console input, and sets Modified when the text
/// changes. UpdateValue is where clamping, truncation, bool normalisation and value-string lookup
/// happen.
/// </summary>
public class CVar
{
    string name;
    /// <summary>
    /// Canonical text form; integerValue and floatValue are derived from it by UpdateValue, which
    /// may also rewrite it, e.g. "5" on a Bool becomes "1".
    /// </summary>
    string value;
    int integerValue;
    float floatValue;
    string defaultValue;
    string description;
    string[] valueStrings;
    /// <summary>
    /// The range clamps only when minValue &lt; maxValue; the constructors without a range pass 1
    /// and -1, which turns clamping off.
    /// </summary>
    float minValue;
    float maxValue;
    uint flags;


    private CVar()
    {
    }

    public CVar( string name, string value, CVarFlags flags, string description )
    {
        Initialize( name, value, flags, description, 1f, -1f, null );
    }

    public CVar( string name, string value, CVarFlags flags, string description, float min, float max )
    {
        Initialize( name, value, flags, description, min, max, null );
    }

    public CVar( string name, string value, CVarFlags flags, string description, string[] valueStrings )
    {
        Initialize( name, value, flags, description, 1f, -1f, valueStrings );
    }


    public string Name { get { return name; } }

    /// <summary>
    /// All typed setters pass force = true and so skip the ReadOnly check; only CommandSetValue
    /// honours it.
    /// </summary>
    public string Value { get { return value; } set{ SetValue( value, true ); } }
    public bool BoolValue { get { return integerValue != 0; } set { if (value) SetValue("1", true); else SetValue("0", true); } }
    public int IntegerValue { get { return integerValue; } set { SetValue( value.ToString(), true ); } }
    public float FloatValue { get { return floatValue; } set { SetValue( value.ToString(), true ); } }

    public string DefaultValue { get { return defaultValue; } }
    public string Description { get { return description; } }
    public string[] ValueStrings { get{ return valueStrings; } }
    public float MinValue { get { return minValue; } }
    public float MaxValue { get { return maxValue; } }


    public bool CheckFlag( CVarFlags flag )
    {
        return ( flags & (uint)flag ) != 0;
    }

    public void SetFlag( CVarFlags flag )
    {
        flags |= (uint)flag;
    }

    public void UnsetFlag( CVarFlags flag )
    {
        flags &= ~(uint)flag;
    }


    void SetValue( string newValue, bool force )
    {
        if ( string.IsNullOrEmpty( newValue ) )
            newValue = defaultValue;

        if ( !force )
        {
            if ( CheckFlag( CVarFlags.ReadOnly ) )
            {
                uConsole.Log( name + " is readonly" );
                return;
            }
        }

        // Identical text returns early, so setting the same value again neither re-parses nor
        // marks the variable Modified.
        if ( this.value == newValue )
            return;

        this.value = newValue;
        UpdateValue();

        SetFlag( CVarFlags.Modified );
    }


    void UpdateValue()
    {
        bool updateValueString = false;

        // Type flags are tested in the order Bool, then Integer or Float, then value strings, so
        // Bool wins when several are set.
        if ( CheckFlag( CVarFlags.Bool ) )
        {
            int val;

            // Any nonzero integer is stored as 1: "5" gives integerValue 1, floatValue 1 and text
            // "1".
            if ( int.TryParse( value, out val ) )
            {
                integerValue = val;

                // bools are special
                if ( integerValue != 0 )
                    integerValue = 1;

                floatValue = integerValue;
                this.value = integerValue.ToString();
            }
            else
            {
                // Text that is no integer leaves the bool as it was.
                this.value = integerValue.ToString();
            }
        }
        else if ( CheckFlag( CVarFlags.Integer ) || CheckFlag( CVarFlags.Float ) )
        {
            if ( float.TryParse( value, out floatValue ) )
            {
                // With min 0 and max 10, "15" clamps to 10 and the text becomes "10"; in-range
                // values keep their text unless Integer is set.
                if ( minValue < maxValue )
                {
                    if ( floatValue < minValue )
                    {
                        floatValue = minValue;
                        updateValueString = true;
                    }
                    else if ( floatValue > maxValue )
                    {
                        floatValue = maxValue;
                        updateValueString = true;
                    }
                }

                // The cast truncates toward zero, so for an Integer variable "2.7" ends as
                // integerValue 2, floatValue 2 and text "2", and -2.7 gives -2.
                integerValue = (int)floatValue;

                if ( CheckFlag( CVarFlags.Integer ) )
                {
                    floatValue = integerValue;
                    updateValueString = true;
                }

                if ( updateValueString )
                    this.value = floatValue.ToString();
            }
        }
        else if ( valueStrings != null )
        {
            // Text not found falls back to index 0, so the stored text becomes the first entry;
            // with "low" and "high", "high" yields integerValue 1.
            integerValue = 0;
            for ( int i = 0; i < valueStrings.Length; i++ )
            {
                if ( valueStrings[i] == value )
                {
                    integerValue = i;
                    break;
                }
            }

            this.value = valueStrings[integerValue];
            floatValue = integerValue;
        }
        else
        {
            floatValue = 0f;
            integerValue = 0;
        }
    }


    public void CommandSetValue( string newValue )
    {
        // Console input path: force is false, so a ReadOnly variable logs a message and keeps its
        // value.
        SetValue( newValue, false );
    }


    public void Update( CVar cvar )
    {
        // Merges a later declaration into this registered instance: the current text is kept but
        // re-parsed under the incoming default, range and value strings, and flags from both
        // accumulate. Warnings are logged only when both carry Static.
        if ( cvar.CheckFlag( CVarFlags.Static ) )
        {
            if ( CheckFlag( CVarFlags.Static ) )
            {
                if ( this.defaultValue != cvar.defaultValue )
                    uConsole.LogWarning( name + " is declared twice with different values." );

                if ( ( flags & (uint)( CVarFlags.Bool | CVarFlags.Integer | CVarFlags.Float ) ) != ( cvar.flags & (uint)( CVarFlags.Bool | CVarFlags.Integer | CVarFlags.Float ) ) )
                    uConsole.LogWarning( name + " is declared twice with different types." );

                if ( this.minValue != cvar.minValue && this.maxValue != cvar.maxValue )
                    uConsole.LogWarning( name + " is declared twice with different min/max values." );
            }

            this.defaultValue = cvar.DefaultValue;
            this.description = cvar.Description;
            this.minValue = cvar.MinValue;
            this.maxValue = cvar.MaxValue;
            this.valueStrings = cvar.ValueStrings;

            UpdateValue();
        }

        this.flags |= cvar.flags;
    }


    public override string ToString()
    {
        string s = Value;

        // Bool and Integer print the integer; Float prints one to six decimals, so 2 shows "2.0"
        // and 0.1234567 shows "0.123457".
        if ( CheckFlag( CVarFlags.Bool ) || CheckFlag( CVarFlags.Integer ) )
        {
            s = IntegerValue.ToString();
        }
        else if ( CheckFlag( CVarFlags.Float ) )
        {
            s = string.Format( "{0:0.0#####}", FloatValue );
        }

        return s;
    }


    public void PrintValue()
    {
        uConsole.Log( name + " = \"" + ToString() + "\" default: \"" + defaultValue + "\"" );
    }


    void Initialize( string name, string value, CVarFlags flags, string description, float min, float max, string[] valueStrings )
    {
        this.name = name;
        this.value = value;
        this.defaultValue = value;
        // Static is added to every constructed instance; Update tests for it.
        this.flags = (uint)flags | (uint)CVarFlags.Static;
        this.description = description;
        this.minValue = min;
        this.maxValue = max;
        this.valueStrings = valueStrings;

        // If the name is already registered, the earlier instance absorbs this declaration and
        // stays the one Find returns; this instance is not stored.
        UpdateValue();

        CVarSystem.Register( this );
    }
}

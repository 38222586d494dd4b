/*
 * Adds DescriptionAttribute entries to a design-time AttributeTableBuilder, taking the text from
 * an optional XML help document. Each type or member is looked up by a key of assembly name, "~"
 * and type full name, plus "~" and the member name for members, with "_EV" appended for events. A
 * summary entry is used directly, a COMMENTS_FROM entry redirects to another key, and the found
 * text is stripped of help links, macros and HTML before being attached. Without a document every
 * lookup yields an empty string and no attribute is added.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Windows.Design.Metadata;
using System.Windows;

namespace Xceed.Utils.Wpf
{
  internal class DesignTimeHelper
  {
    private AttributeTableBuilder m_builder = null;
    /// <summary>
    /// Root element of the help document; null when no stream was given.
    /// </summary>
    private XElement m_XMLDocumentation = null;

    /// <summary>
    /// %Name:target% help links, replaced by their Name part.
    /// </summary>
    private Regex m_helpLink = new Regex( @"%(?<Name>.+?):.+?%",
      RegexOptions.Compiled | RegexOptions.CultureInvariant );

    /// <summary>
    /// $$Macro$$ markers, replaced through MacroMatchEvaluator.
    /// </summary>
    private Regex m_macro = new Regex( @"\$\$(?<MacroName>.+?)\$\$",
      RegexOptions.Compiled | RegexOptions.CultureInvariant );

    private Regex m_htmlComment = new Regex( @"<!--.+?-->",
      RegexOptions.Compiled | RegexOptions.CultureInvariant );

    private Regex m_htmlTag = new Regex( @"<.+?>",
      RegexOptions.Compiled | RegexOptions.CultureInvariant );

    /// <summary>
    /// Redirect text such as Source="X", Filter="Y", where the filter may be empty.
    /// </summary>
    private Regex m_contentImportSyntax = new Regex( @"^Source=""(?<MemberName>.+?)"", Filter=""(?<Filter>.*?)""",
      RegexOptions.Compiled | RegexOptions.CultureInvariant );
    

    public DesignTimeHelper( AttributeTableBuilder builder )
    {
      m_builder = builder;
    }

    public DesignTimeHelper( AttributeTableBuilder builder, Stream xmlDocumentation )
    {
      m_builder = builder;

      if( xmlDocumentation != null )
      {
        // Disposing the reader also closes the passed stream, so the caller cannot reuse it
        // afterwards.
        using( StreamReader reader = new StreamReader( xmlDocumentation ) )
        {
          m_XMLDocumentation = XElement.Parse( reader.ReadToEnd() );
        }
      }
    }

    public void SetClassDescriptionAttribute( ref string errorLog, Type targetType )
    {
      this.SetClassDescriptionAttribute( ref errorLog, targetType, true );
    }

    public void SetClassDescriptionAttribute( ref string errorLog, Type targetType, bool setPropertiesDescriptions )
    {
      // Key for a type in assembly Lib named Ns.Grid: Lib~Ns.Grid.
      string description = this.ExtractHelpSummary( ref errorLog, targetType.Assembly.GetName().Name + "~" + targetType.FullName );

      if( description.Length > 0 )
      {
        m_builder.AddCustomAttributes( targetType, new DescriptionAttribute( description ) );
      }

      if( setPropertiesDescriptions )
      {
        // Only public instance members declared on the type itself are described; inherited ones
        // are skipped.
        foreach( PropertyInfo pi in targetType.GetProperties( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly ) )
        {
          //Skip obsolete properties
          if( pi.GetCustomAttributes( typeof( ObsoleteAttribute ), true ).Length == 0 )
          {
            this.SetDescriptionAttribute( ref errorLog, targetType, pi.Name );
          }
        }

        foreach( EventInfo evi in targetType.GetEvents( BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly ) )
        {
          //Skip obsolete events
          if( evi.GetCustomAttributes( typeof( ObsoleteAttribute ), true ).Length == 0 )
          {
            this.SetDescriptionAttribute( ref errorLog, targetType, evi.Name );
          }
        }
      }
    }

    public void SetDescriptionAttribute( ref string errorLog, Type targetType, params object[] members )
    {
      // Members may be names or DependencyProperty objects; each becomes a key such as
      // Lib~Ns.Grid~Width, or Lib~Ns.Grid~Click_EV for an event named Click.
      string commonPrefix = targetType.Assembly.GetName().Name + "~" + targetType.FullName + "~";
      string memberName;
      string description;

      for( int i = 0; i < members.Length; i++ )
      {
        memberName = GetMemberName( targetType, members[ i ] );

        // Objects that are neither strings nor dependency properties give an empty name and are
        // skipped.
        if( memberName.Length > 0 )
        {
          description = this.ExtractHelpSummary( ref errorLog, commonPrefix + memberName );

          if( description.Length > 0 )
          {
            DesignTimeHelper.SetAttribute( m_builder, targetType, new DescriptionAttribute( description ), members[ i ] );
          }
        }
      }
    }

    /// <summary>
    /// Returns the public member of that name; among several, such as overloads or hidden inherited
    /// members, the first whose declaring type has the same simple name as type is chosen. Returns
    /// null when none is found or none matches.
    /// </summary>
    public static MemberInfo GetMember( Type type, string memberName )
    {
      MemberInfo[] memberInfoArray = type.GetMember( memberName );

      if( memberInfoArray != null && memberInfoArray.Length > 0 )
      {
        int correctIndex = -1;

        if( memberInfoArray.Length > 1 )
        {
          for( int i = 0; i < memberInfoArray.Length; i++ )
          {
            if( memberInfoArray[ i ].DeclaringType.Name == type.Name && correctIndex < 0 )
            {
              correctIndex = i;
            }
          }
        }
        else
        {
          correctIndex = 0;
        }

        if( correctIndex >= 0 )
        {
          return memberInfoArray[ correctIndex ];
        }
      }

      return null;
    }
    
    // if a member name is given the attribute is set on the specified member. 
    // if a dependency property is given, the attribute is set on it.
    public static void SetAttribute( AttributeTableBuilder builder, Type targetType, System.Attribute attributeValue, params object[] members )
    {
      string memberName;
      DependencyProperty dependencyProperty;

      for( int i = 0; i < members.Length; i++ )
      {
        // Objects that are neither strings nor dependency properties are ignored.
        if( members[ i ] is string )
        {
          memberName = members[ i ] as string;
          
          builder.AddCustomAttributes( targetType, GetMember( targetType, memberName ), attributeValue );
        }
        else
        {
          dependencyProperty = members[ i ] as DependencyProperty;

          if( dependencyProperty != null )
          {
            builder.AddCustomAttributes( targetType, dependencyProperty, attributeValue );
          }
        }
      }
    }

    private string ExtractHelpSummary( ref string errorLog, string memberName )
    {
      if( m_XMLDocumentation == null )
        return string.Empty;

      var elements = from topic in m_XMLDocumentation.Elements( "c" )
                     where ( string )topic.Attribute( "eid" ) == memberName &&
                            ( string )topic.Attribute( "tid" ) == "##SUMMARY"
                     select topic;

      string text = string.Empty;

      // With several summary entries for one key, a warning is appended to errorLog and the first
      // entry is used.
      if( elements.Count() > 0 )
      {
        if( elements.Count() > 1 )
        {
          errorLog += "Warning: Found multiple entries for " + memberName + " documentation." + Environment.NewLine;
        }

        text = elements.ElementAt( 0 ).Value;
      }
      else
      {
        //Check for COMMENTS_FROM
        elements = from topic in m_XMLDocumentation.Elements( "c" )
                   where ( string )topic.Attribute( "eid" ) == memberName &&
                          ( string )topic.Attribute( "tid" ) == "##COMMENTS_FROM"
                   select topic;

        if( elements.Count() > 0 )
        {
          string memberNameTo = string.Empty;

          // A redirect whose filter names ##SUMMARY wins at once; otherwise the last one with an
          // empty filter is kept, and those with other filters are ignored.
          for( int i = 0; i < elements.Count(); i++ )
          {
            Match match = m_contentImportSyntax.Match( elements.ElementAt( i ).Value );

            if( match.Success )
            {
              string filter = match.Result( "${Filter}" );
              if( filter == "" || filter.Contains( "##SUMMARY" ) )
              {
                memberNameTo = match.Result( "${MemberName}" );

                if( filter.Contains( "##SUMMARY" ) )
                {
                  //No need to continue as link was found that uses the summary.
                  break;
                }
              }
            }
          }

          if( memberNameTo.Length > 0 )
          {
            // The target's text is cleaned by the recursive call, so it is returned as is.
            return this.ExtractHelpSummary( ref errorLog, memberNameTo );
          }
        }
      }

      if( text.Length > 0 )
      {
        //Replace &nbsp; with spaces.
        text = text.Replace( "&nbsp;", " " );

        text = m_helpLink.Replace( text, new MatchEvaluator( HelpLinkMatchEvaluator ) );
        text = m_macro.Replace( text, new MatchEvaluator( MacroMatchEvaluator ) );
        // HTML comments are removed before tags, because the lazy tag pattern would otherwise stop
        // at the first '>' inside a comment and leave the rest. Without RegexOptions.Singleline,
        // '.' does not match newlines, so a comment or tag spanning lines stays.
        text = m_htmlComment.Replace( text, "" );
        text = m_htmlTag.Replace( text, "" );
      }

      return text;
    }

    private static string HelpLinkMatchEvaluator( Match match )
    {
      return match.Result( "${Name}" );
    }

    private static string MacroMatchEvaluator( Match match )
    {
      // Only the macro name null, compared case-insensitively, is rewritten; every other macro
      // becomes its bare name, e.g. $$True$$ gives True.
      switch( match.Result( "${MacroName}" ).ToLower() )
      {
        case "null":
          {
            return "a null reference";
          }
      }

      return match.Result( "${MacroName}" );
    }

    private static string GetMemberName( Type targetType, object memberDescription )
    {
      DependencyProperty dependencyProperty = memberDescription as DependencyProperty;
      string memberName = string.Empty;

      if( dependencyProperty == null )
      {
        if( memberDescription is string )
        {
          memberName = ( string )memberDescription;

          // Event keys carry an _EV suffix, so a string naming a public event of targetType maps
          // to e.g. Click_EV.
          if( targetType.GetEvent( memberName ) != null )
          {
            memberName += "_EV";
          }
        }
      }
      else
      {
        memberName = dependencyProperty.Name;
      }

      return memberName;
    } 
  }
}

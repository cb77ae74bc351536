/*
 * Turns a task ini file into IniFileTask objects. The constructor reads the whole file and uses
 * one multiline regex to split it into matches, each a bracketed header plus the key=value lines
 * after it. The enumerator then searches each match's text with small per-key regexes for symbol,
 * type, file, offset and version, and builds one task per section along with the file's directory.
 * Tasks are built lazily as MoveNext advances, and a new enumeration reuses the stored matches
 * without rereading the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Norlebex.TelviTro.Platform.Device.Interface.Protocols.Bootloader.Types
{
  /// <summary>
  /// <para>This class represent a Regex Parser based on an Ini file parser.</para>
  /// </summary>
  public class IniFileTaskCollection : IEnumerable<IniFileTask>
  {
     /// <summary>
     /// A match runs from a header in square brackets through its key=value pairs and stops before
     /// the next '[' or at the end of input. Multiline lets ^ anchor at every line start.
     /// </summary>
     static readonly Regex iniFileExp = new Regex(@"
                ^(?:\[)                  # Section Start 
                (?<Section>[task\d{2}^\]]*)   # Actual Section text into Section Group 
                (?:\])                  # Section End then EOL/EOB 
                (?:[\r\n]{0,2}|\Z)  # Match but don't capture the CRLF or EOB 
                (?<KVPs>                # Begin working on the Key Value Pairs 
                (?!\[)                # Stop if a [ is found 
                (?<Key>[^=]*?)        # Any text before the =, matched few as possible 
                (?:=)              # Anchor the = now but don't capture it 
                (?<Value>[^=\[]*)     # Get everything that is not an = 
                (?=^[^=]*?=|\Z|\[)    # Look Ahead, Capture but don't consume 
                )+                      # Multiple values 
                ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);


    /// <summary>
    /// Set once by the constructor; every enumerator indexes into this shared match list.
    /// </summary>
    MatchCollection taskMatches;
    /// <summary>
    /// Passed unchanged to every IniFileTask.
    /// </summary>
    String baseDirName;

    public IniFileTaskCollection(FileInfo file)
    {
      if (file == null)
      {
        throw new ArgumentNullException("file");
      }

      // A missing file raises FileLoadException carrying the full path; a null argument raises
      // ArgumentNullException.
      if(!file.Exists)
        throw new FileLoadException("Unknown file ! Please check path and file name.", file.FullName);

      String fileContents = File.ReadAllText(file.FullName);
      taskMatches = iniFileExp.Matches(fileContents);
      baseDirName = file.DirectoryName;
    }

    #region IEnumerable<IniFileTask> Implementation
    public IEnumerator<IniFileTask> GetEnumerator()
    {
      return new Enumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return new Enumerator(this);
    }

    /// <summary>
    /// GetEnumerator returns this struct boxed as an interface, so index and current advance within
    /// that one boxed copy.
    /// </summary>
    struct Enumerator : IEnumerator<IniFileTask>
    {
      private IniFileTaskCollection parser;
      private int index;
      private IniFileTask current;

      public Enumerator(IniFileTaskCollection parser)
      {
        this.parser = parser;
        index = 0;
        current = null;
      }

      public IniFileTask Current
      {
        get { return this.current; }
      }

      /// <summary>
      /// This getter throws before the first MoveNext and after the end, whereas the generic
      /// Current returns null in those states.
      /// </summary>
      object System.Collections.IEnumerator.Current
      {
        get
        {
          if (current == null)
          {
            throw new InvalidOperationException();
          }

          return current;
        }
      }

      static readonly Regex typeExp = new Regex("type=(\\w+)", RegexOptions.Compiled);
      /// <summary>
      /// The dot matches any one character, so file=app.bin captures app.bin.
      /// </summary>
      static readonly Regex fileExp = new Regex("file=(\\w+.\\w+)", RegexOptions.Compiled);
      static readonly Regex offsetExp = new Regex("offset=(\\d+)", RegexOptions.Compiled);
      static readonly Regex tasknameExp = new Regex("symbol=(\\w+)", RegexOptions.Compiled);
      static readonly Regex versionExp = new Regex("version=(\\w+.\\w+.\\w+)", RegexOptions.Compiled);

      #region IEnumerator Implementation
      public Boolean MoveNext()
      {
        current = null;

        // index is incremented past the section that set current, so the next call resumes at the
        // following section.
        for (; index < parser.taskMatches.Count && current == null; index++)
        {
          String fileMatch = string.Empty;
          uint offsetMatch = 0;
          String nameMatch = string.Empty;
          String typeMatch = string.Empty;
          String versionMatch = string.Empty;
          MatchCollection matches;
          String iniSymbol = parser.taskMatches[index].Groups[0].Value.Trim();

          matches = tasknameExp.Matches(iniSymbol);
          // A key that appears zero times or more than once in a section keeps its default: an
          // empty string, or 0 for offset.
          if (matches.Count == 1)
            nameMatch = matches[0].Groups[1].Value;

          matches = typeExp.Matches(iniSymbol);
          if(matches.Count == 1)
            typeMatch = matches[0].Groups[1].Value;

          matches = fileExp.Matches(iniSymbol);
          if(matches.Count == 1)
            fileMatch = matches[0].Groups[1].Value;

          matches = offsetExp.Matches(iniSymbol);
          if (matches.Count == 1)
          {
            // An offset too large for uint, such as 5000000000, makes Parse throw. continue then
            // skips the whole section, so no task is produced for it.
            try { offsetMatch = uint.Parse(matches[0].Groups[1].Value); }
            catch(Exception) { continue; };
          }

          matches = versionExp.Matches(iniSymbol);
          if (matches.Count == 1)
            versionMatch = matches[0].Groups[1].Value;

          current = new IniFileTask(typeMatch,
                                    nameMatch,
                                    fileMatch,
                                    parser.baseDirName,
                                    offsetMatch,
                                    versionMatch);
        }

        // Returns false once all sections are consumed, and keeps returning false until Reset.
        return current != null;
      }

      public void Reset()
      {
        current = null;
        index = 0;
      }
      
      #endregion

      #region IDisposable Implementation
      public void Dispose()
      {
        // nothing to do with unmanaged resources
      }
      #endregion
    }
    #endregion
  }
}

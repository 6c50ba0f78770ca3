/*
 * Builds a form from HTML-like table markup. Load finds the first TABLE element, and the nested
 * Parse methods read its TR rows and TD cells into row and cell templates; a table-type cell holds
 * a whole nested template. Make turns each cell into a FieldManager chosen by its type, creates
 * its control and places it in a TableLayoutPanel by column and row, recursing into nested tables
 * through TableFieldManager. Fields holds the managers of one level. AllFields, GetField,
 * GetControl and Click search all levels by cell name, so they find fields only after Make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

namespace UI
{
  public class TableLayoutTemplate
  {
    public List<RowLayoutTemplate> Rows { get { return rows_; } }

    /// <summary>
    /// Flattens Fields depth-first, with each nested table's fields following its own manager. The
    /// list is rebuilt on every read.
    /// </summary>
    public List<FieldManager> AllFields {
      get {
        var list = new List<FieldManager>();
        foreach( FieldManager ff in Fields )
        {
          list.Add( ff );
          if (ff is TableFieldManager)
          {
            list.AddRange(ff.Cell.Table.AllFields);
          }
        }
        return list;
      }
    }

    /// <summary>
    /// When set before Make, every field in this table is read-only regardless of its style.
    /// </summary>
    public bool ReadOnly {
      get; set;
    }

    private List<RowLayoutTemplate> rows_ = new List<RowLayoutTemplate>();

    public Button GetButton(string name)
    {
      return GetControl(name) as Button;
    }

    /// <summary>
    /// A name with no field leaves the handler unattached, without error.
    /// </summary>
    public void Click( string name, EventHandler eventHandler ) {
      Control b = GetControl( name );
      if( b != null )
        b.Click += eventHandler;
    }

    public Control GetControl( string name )
    {
      FieldManager c = GetField( name );
      return c != null ? c.Control : null;
    }

    public FieldManager GetField( string name ) {
      // Names compare case-insensitively and the first match in AllFields wins, so an earlier
      // field hides a same-named field in a nested table.
      return AllFields.FirstOrDefault( (x) => x.Cell != null && ! string.IsNullOrEmpty( x.Cell.Name ) && x.Cell.Name.ToUpper() == name.ToUpper() );
    }

    public bool Load( string xml ) {
      // Treats the string as the XML text itself, not a path. With XmlResolver null, external
      // references are not resolved.
      XmlTextReader r = new XmlTextReader( xml, XmlNodeType.Document, null );
      r.XmlResolver = null;
      while( r.Read()) {
        // Only the first TABLE element is parsed. False means none was found or parsing it failed.
        if( r.Name.ToUpper() == "TABLE" && r.NodeType == XmlNodeType.Element ) {
          return Parse( r );
        }
      }
      return false;
    }

    public class CellLayoutTemplate
    {
      /// <summary>
      /// Holds every attribute of the TD, keyed by lower-cased name, so lookups through has and get
      /// ignore case. Image and ToolTip are read from here directly.
      /// </summary>
      private Dictionary<string, string> attributes = new Dictionary<string, string>();
      private int colspan_ = 1;
      private int rowspan_ = 1;
      private string type_ = "label";
      private string member_ = "";
      private string text_ = "";
      private string key_ = "";
      private string source_ = "";
      private string display_ = "";
      private string style_ = "";
      private string items_ = "";
      private string mask_ = "";
      private int length_;
      private int width_;
      private int height_;
      private string name_ = "";
      private string autosize_ = "";
      private string align_ = "";
      private TableLayoutTemplate table_;
      public FieldManager Field { get; set; }

      public int ColSpan { get { return colspan_; } }
      public int RowSpan { get { return rowspan_; } }
      public string Type { get { return type_; } set { type_ = value;} }
      public string Member { get { return member_;} set { member_ = value; } }
      public string Text { get { return text_; } }
      public int Length { get { return length_; } }
      public int Width { get { return width_; } }
      public int Height { get { return height_; } }
      public string Name { get { return name_; } }
      public string Autosize { get { return autosize_; } }
      public string Align { get { return align_; } }
      public string Style { get { return style_; } set { style_ = value; } }
      public string Source { get { return source_;} }
      public string Display { get{ return display_;} }
      public string Key { get {return key_; } }
      public string Items { get { return items_; } }
      public string Mask { get { return mask_; } }
      public string Image { get { return get( "image" ); } }
      public string ToolTip { get { return get( "tooltip" ); } }

      public TableLayoutTemplate Table { get { return table_; } }

      private bool has( string name ) {
        return attributes.ContainsKey( name.ToLower() );
      }

      /// <summary>
      /// An absent attribute gives the default; a present but empty one gives the empty string.
      /// </summary>
      private string get( string name, string defaultValue = "" ) {
        if( !has( name ) )
          return defaultValue;
        return attributes[name.ToLower()];
      }

      public int getInt( string name, int defaultValue = 0) {
        if( ! has( name ))
          return defaultValue;
        // Non-numeric text, e.g. width="wide", makes Convert.ToInt32 throw.
        return Convert.ToInt32( get( name ) );
      }
      public bool Parse( XmlTextReader r ) {
        if( r.Name.ToUpper() == "TD" ) {

          if( r.HasAttributes ) {
            while( r.MoveToNextAttribute()) {
              // Because names are lower-cased, colspan="2" and COLSPAN="3" on one TD share a key,
              // and the later one wins.
              attributes[r.Name.ToLower()] = r.Value;
            }
            // Moves the reader from the last attribute back to the TD element, which ReadString
            // and IsEmptyElement below rely on.
            r.MoveToElement();
          }

          colspan_ = getInt( "colspan", 1 );
          rowspan_ = getInt( "rowspan", 1 );
          type_ = get( "type", "label" );
          member_ = get( "member" );
          source_ = get( "source" );
          style_ = get( "style" );
          key_ = get( "key" );
          display_ = get( "display" );
          name_ = get( "name" );
          autosize_ = get( "autosize" );
          align_ = get( "align" );
          items_ = get( "items" );
          length_ = getInt( "length" );
          width_ = getInt( "width" );
          height_ = getInt( "height" );
          mask_ = get( "mask" );

          // Reads ahead to the nested TABLE and parses it to its end; a TD that closes first
          // leaves Table null. The TD's own end tag is left for the row loop, which ignores it.
          if( type_.ToUpper() == "TABLE" ) {
            while( r.Read()) {
              if( r.Name.ToUpper() == "TABLE" ) {
                table_ = new TableLayoutTemplate();
                if( ! table_.Parse( r ) ) {
                  return false;
                }
                break;
              }
              if( r.Name.ToUpper() == "TD" && r.NodeType == XmlNodeType.EndElement ) {
                break;
              }
            }
          }
          else if( type_.ToUpper() == "LABEL" ) {
            // Takes the element's text content as the label caption.
            text_ = r.ReadString();
          }
          else if( type_.ToUpper() == "CHECKBOX" || type_.ToUpper() == "RADIO" || type_.ToUpper() == "BUTTON" ) {
            text_ = r.ReadString();
          }
          else if( ! r.IsEmptyElement ) {
            while( r.Read()) {
              if( r.Name.ToUpper() == "TD" && r.NodeType == XmlNodeType.EndElement ) {
                break;
              }
            }
          }

          return true;
        }
        return false;
      }
    }

    public class RowLayoutTemplate
    {
      private List<CellLayoutTemplate> cells_ = new List<CellLayoutTemplate>();
      public List<CellLayoutTemplate> Cells { get { return cells_; } }

      public bool Parse( XmlTextReader r ) {
        if( r.Name.ToUpper() == "TR" ) {
          while( r.Read()) {
            // Nodes other than TD start elements and the TR end tag, such as text or whitespace,
            // are skipped.
            if( r.Name.ToUpper() == "TR" && r.NodeType == XmlNodeType.EndElement ) {
              break;
            }
            if( r.Name.ToUpper() == "TD" && r.NodeType == XmlNodeType.Element ) {
              CellLayoutTemplate c = new CellLayoutTemplate();
              if( !c.Parse( r ) ) {
                return false;
              }
              cells_.Add( c );
            }
          }
          return true;
        }
        return false;
      }
    }

    public bool Parse( XmlTextReader r )
    {
      if( r.Name.ToUpper() == "TABLE") {
        while( r.Read()) {
          if( r.Name.ToUpper() == "TABLE" && r.NodeType == XmlNodeType.EndElement ) {
            break;
          }
          if( r.Name.ToUpper() == "TR" && r.NodeType == XmlNodeType.Element ) {
            RowLayoutTemplate c = new RowLayoutTemplate();
            // One row that fails to parse aborts the whole table; rows already parsed stay in
            // Rows.
            if( !c.Parse( r ) ) {
              return false;
            }
            rows_.Add( c );
          }
        }
        return true;
      }
      return false;
    }

    public List<FieldManager> Fields = new List<FieldManager>();

      /// <summary>
      /// Type names match case-insensitively. "list" and "listbox" both give a list box, and any
      /// other name gives null.
      /// </summary>
      private FieldManager CreateManager( string type)
      {
        FieldManager control = null;
        switch( type.ToLower() )
        {
          case "label":
            control = new LabelFieldManager();
            break;
          case "list":
            control = new ListBoxFieldManager();
            break;
          case "text":
            control = new TextBoxFieldManager();
            break;
          case "mask":
            control = new MaskFieldManager();
            break;
          case "checkbox":
            control = new CheckboxFieldManager();
            break;
          case "radio":
            control = new RadioFieldManager();
            break;
          case "combo":
            control = new ComboBoxFieldManager();
            break;
          case "listbox":
            control = new ListBoxFieldManager();
            break;
          case "table":
            control = new TableFieldManager();
            break;
          case "date":
            control = new DateFieldManager();
            break;
          case "button":
            control = new ButtonFieldManager();
            break;
          case "charbutton":
            control = new CharButtonFieldManager();
            break;
        }
        return control;
      }

    public bool Make( TableLayoutPanel layout, ITableLayoutEditor editor ) {
      // Clearing first lets Make run again on a new panel without keeping old managers.
      Fields.Clear();

      layout.Padding = new Padding( 0 );
      layout.RowStyles.Clear();
      int rowIndex = 0;
      foreach( RowLayoutTemplate r in Rows ) {
        int colIndex = 0;
        foreach( CellLayoutTemplate c in r.Cells ) {

          // Grows the grid to fit each span. For example, a first cell with colspan 2 and a second
          // with colspan 1 need 3 columns, and rowspan 2 on row 0 needs 2 rows.
          if( layout.ColumnCount < colIndex + c.ColSpan ) {
            layout.ColumnCount = ( colIndex + c.ColSpan );
          }
          if( layout.RowCount < rowIndex + c.RowSpan ) {
            layout.RowCount = ( rowIndex + c.RowSpan );
          }

          // Every row gets an AutoSize style so rows fit their content.
          while( layout.RowStyles.Count < layout.RowCount ) {
            layout.RowStyles.Add( new RowStyle( SizeType.AutoSize ) );
          }

          FieldManager control = CreateManager( c.Type );

          // An unknown type leaves its cell empty and adds no field.
          if( control == null ) {
            colIndex += c.ColSpan;
            continue;
          }
          control.Editor = editor;

          // The style is searched as a substring, so any style text containing "readonly" counts.
          control.ReadOnly = c.Style.Contains( "readonly" ) || ReadOnly;
          control.Cell = c;

          Control ctrl = control == null ? null : control.CreateControl();
          Fields.Add( control );
          if( ctrl != null ) {
            ctrl.Dock = DockStyle.Fill;
            // Tags the control with its cell template. A manager that uses Tag itself, such as the
            // date button, overwrites it in SetValue.
            ctrl.Tag = c;
            layout.Controls.Add( ctrl, colIndex, rowIndex );
            layout.SetColumnSpan( ctrl, c.ColSpan );
            layout.SetRowSpan( ctrl, c.RowSpan );

            // Fixes the control's width through equal minimum and maximum sizes, keeping the
            // height limits as they were.
            if( c.Width > 0 ) {
              ctrl.MaximumSize = new Size( c.Width, ctrl.MaximumSize.Height );
              ctrl.MinimumSize = new Size( c.Width, ctrl.MinimumSize.Height );

              while( layout.ColumnStyles.Count < layout.ColumnCount ) {
                layout.ColumnStyles.Add( new ColumnStyle() );
              }
              layout.ColumnStyles[colIndex].SizeType = SizeType.Absolute;
              layout.ColumnStyles[colIndex].Width = c.Width;
            }

            if( c.Height > 0 ) {
              ctrl.MaximumSize = new Size( ctrl.MaximumSize.Width, c.Height );
              ctrl.MinimumSize = new Size( ctrl.MinimumSize.Width, c.Height );
            }

            if( c.Style.Contains( "hidden" ) ) {
              ctrl.Visible = false;
            }

          }

          colIndex += c.ColSpan;
        }
        ++rowIndex;
      }

      // Runs after all cells are placed and sets every column to AutoSize, including any column
      // made Absolute for a width above.
      AutoSizeColumns( layout );

      return true;
    }

    public static void AutoSizeColumns( TableLayoutPanel table )
    {
      // Adds default column styles so every column has one to set.
      while( table.ColumnStyles.Count < table.ColumnCount ) {
        table.ColumnStyles.Add( new ColumnStyle() );
      }

      for( int i = 0 ; i < table.ColumnCount ; ++i ) {
        table.ColumnStyles[i].SizeType = SizeType.AutoSize;
      }
    }
  }
}

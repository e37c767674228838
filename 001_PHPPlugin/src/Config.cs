/*
 * Holds a PHP plugin step's script name and the variable names passed to it, stored as JSON.
 */
using System.Collections.Generic;
 namespace PHPPlugin{ 
 public class Config
 {
    public string FileName="";
     public List<string> VarList=new List<string>();
     public int FileType=0;
}
} 

/*
 * Finds asset files on disk under the Resources folder at Application.dataPath and turns them into
 * paths that Resources.Load accepts. GetAllSubFiles walks folders depth first and returns
 * forward-slash paths. GetMatchingResourcePaths strips the Resources prefix, filters by extension,
 * and can drop the extension.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ResourceHelper
{
	
	public static string [] GetMatchingResourcePaths(string path, bool removeExtensionsFromOutput, params string [] matchExtensions)
	{
	
		string functionFolder= Application.dataPath + "/Resources/";
	
		string scanFolder= functionFolder+path;
		List<string> foundPaths= GetAllSubFiles(scanFolder);
	
		List<string> resultPaths= new List<string>();
	
		if(matchExtensions!=null)
		{
			int i= matchExtensions.Length;
			while(--i>-1)
			{
				// Lowercases in place. An array passed to the params argument is the caller's own,
				// so its entries change too.
				matchExtensions[i]= matchExtensions[i].ToLower();
			}
		}
	
		foreach(string foundPath in foundPaths)
		{
		
			//if the path doesn't contain the match extension let's skip it
			if(matchExtensions!=null)
			{
				//creating the path needed for resource loading
				string resourcePath= foundPath.Replace( functionFolder, string.Empty);
			
				//find file extension to check if is approved
				string [] split= resourcePath.Split(".".ToCharArray());
				//extension is the last string index
				string extension= split[split.Length-1].ToLower();
			
				// With extensions {"png"}, ".../Resources/Icons/coin.PNG" becomes "Icons/coin"
				// when extensions are removed, and "Icons/coin.PNG" otherwise.
				foreach(string extMatch in matchExtensions)
				{
					if(extension==extMatch)
					{
						if(removeExtensionsFromOutput)
						{	
							int removeCount= extension.Length+1;
							resultPaths.Add( resourcePath.Remove(resourcePath.Length- removeCount, removeCount));
						}
						else
						{
							resultPaths.Add( resourcePath );
						}

					}
				}
			}
			else
			{
				resultPaths.Add( foundPath.Replace( functionFolder, string.Empty) );
			}
		}
		
		return resultPaths.ToArray();
	}
	
	
	public static List<string> GetAllSubFiles(string path)
	{
		string [] filesAtPath= Directory.GetFiles(path);
	
	 	int i= filesAtPath.Length;
	 	while(--i>-1)
	 	{
	 		// Backslashes become slashes so that the Resources prefix built from
	 		// Application.dataPath matches in Replace.
	 		filesAtPath[i]= filesAtPath[i].Replace("\\","/");
	 	}
	
		List<string> allFiles= new List<string>(filesAtPath);
		
		string [] subFolders= Directory.GetDirectories(path);
		
		foreach(string str in subFolders)
		{
			allFiles.AddRange(GetAllSubFiles(str));
		}
		
		return allFiles;
	}
}

/*
 * Sends a named service call to the page's JavaScript through Application.ExternalCall on
 * getGameInstance().invokeService. The data is added as a second argument only when it is
 * non-null.
 */
using UnityEngine;

namespace com.norronor{
	public class JSCaller{
		public JSCaller(){}

		public static void Call(CallArgs callArgs){			
			Call(callArgs.functionName, callArgs.data);
		}
		
		public static void Call(string functionName){	
			Call (functionName, null);
		}
	
		public static void Call(string functionName, string data){	
			object[] args;
			
			if (data == null){
				args = new object[]{functionName};
			}else{
				args = new object[]{functionName, data};
			}
			
			Application.ExternalCall("getGameInstance().invokeService", args);
		}
	}
}

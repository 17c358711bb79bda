/*
 * Update stages numbered from 1 in order; ERROR is 6.
 */
using System.Runtime.CompilerServices;
using Mcl.Core.Utils;
using Updater.Helper;


namespace Updater.Manager
{
	public enum UpdateStatus
	{
		START_UPDATE = 1,
		DOWNLOADING,
		UNZIPING,
		INSTALLING,
		FINISH,
		ERROR
	}
}

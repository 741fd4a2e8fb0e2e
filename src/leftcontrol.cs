using System;
using System.Linq;
using System.Runtime.CompilerServices;



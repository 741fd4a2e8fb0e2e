using System;
using System.Globalization;

namespace FCore.pelleria;


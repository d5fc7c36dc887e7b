#!/usr/bin/env python3
# Stand-in for an exercise program the launcher starts (installed as <Name>/<Name>.exe beside
# <Name>_Data/Resources/info.info). It reads Input.json next to it (a CommunicationSettings),
# plays a short session, writes Output.json in the same shape, with the values reached (output
# parameters, under the input's keys) and the results computed from the input values, and exits.
import json
import os
import sys
import time

here = os.path.dirname(os.path.abspath(sys.argv[0]))
with open(os.path.join(here, "Input.json"), encoding="utf-8-sig") as f:
    communication = json.load(f)

settings = communication.get("Settings") or {}
parameters = settings.setdefault("SessionParametersManager", {}).setdefault("ParameterManager", {}).get("Parameters") or {}


def value(key, default):
    """The input parameter's number, or the module's default when the launcher gave none."""
    try:
        return float(parameters[key]["Content"])
    except (KeyError, TypeError, ValueError):
        return default


def parameter(key, french, english, content, kind, suffix=""):
    return {"Id": key, "Name": {"French": french, "English": english}, "Content": content,
            "ParamType": kind, "Visibility": True, "Prefix": "", "Suffix": suffix, "IsDirector": False}


OUTPARAMETER, RESULTPARAMETER = 1, 2
speed, duration, level = value("Vitesse", 1.0), value("Durée", 30.0), value("Niveau", 1.0)
time.sleep(1)

settings["SessionParametersManager"]["ParameterManager"]["Parameters"] = {
    "Vitesse": parameter("Vitesse", "Vitesse", "Speed", round(speed * 1.1, 2), OUTPARAMETER, " m/s"),
    "Durée": parameter("Durée", "Durée", "Duration", duration, OUTPARAMETER, " s"),
    "Niveau": parameter("Niveau", "Niveau", "Level", level + 1, OUTPARAMETER),
    "Distance": parameter("Distance", "Distance parcourue", "Distance covered", round(speed * duration, 1), RESULTPARAMETER, " m"),
    "Score": parameter("Score", "Score", "Score", round(speed * duration * level, 1), RESULTPARAMETER),
}
communication["Settings"] = settings
with open(os.path.join(here, "Output.json"), "w", encoding="utf-8") as f:
    json.dump(communication, f, ensure_ascii=False, indent=2)

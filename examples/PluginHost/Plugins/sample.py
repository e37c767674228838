# Sample Python plug-in: gets the variables as URL-encoded JSON (or the path of a file holding
# it); a list arrives as "^~", its separator and its items, and goes back as the separator and
# its items. What it prints is the JSON of the variables to update.
import json, os, sys, urllib.parse

data = sys.argv[1]
if os.path.isfile(data):
    with open(data, encoding="utf-8") as f:
        data = f.read()
variables = json.loads(urllib.parse.unquote_plus(data))
tags = variables["tags"][3:].split(variables["tags"][2]) if len(variables["tags"]) > 3 else []
variables["title"] = variables["title"].upper() + " from Python"
variables["count"] += 1
variables["tags"] = "|" + "|".join(tags + ["python"])
variables["source"] = "changed"
print(json.dumps(variables))
